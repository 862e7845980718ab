// Stand-in for the vendor's SharedKernel.TelleTor (not to be had here): field lengths the
// validators cap at, as the resource's messages give them.
namespace SharedKernel.TelleTor
{
    public static class PropertiesLengthFields
    {
        public const int NameMaxLength = 250;
        public const int Arabic_NameMaxLength = 500;
        public const int _20_ = 20;
        public const int _100_ = 100;
    }
}
