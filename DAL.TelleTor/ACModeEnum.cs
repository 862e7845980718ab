/*
 * Two modes with fixed values 26 and 27; changing them changes stored meaning.
 */
namespace DAL.TelleTor
{
    public enum ACModeEnum
    {
        WithACMode = 26,
        WithoutACMode = 27

    }
}
