/*
 * Links a security user to a Location; LocationCode is a byte, so location codes range from 0 to
 * 255.
 */
namespace DAL.TelleTor.Entities.AdminComm.BasicData;


public class SecurityUserLocation
{
    public int SecurityUserLocationCode { get; set; }
    public int SecurityUserCode { get; set; }
    public byte LocationCode { get; set; }

    public virtual SharedKernel.Global.Entities.Location LocationCodeNavigation { get; set; }
    public virtual SecurityUser SecurityUserCodeNavigation { get; set; }
}
