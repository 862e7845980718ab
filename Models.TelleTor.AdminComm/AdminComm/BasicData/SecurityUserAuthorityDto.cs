/*
 * Assignment of an authority to a security user. It holds a nullable default flag, optional start
 * and end dates and a notification flag. It also carries nullable authority and user names plus
 * creation and deletion audit fields. SecurityUserAuthorityValidator checks only the user and
 * authority codes.
 */
using System;

namespace Models.TelleTor.AdminComm.BasicData;

public class SecurityUserAuthorityDto
{
    public int? SecurityUserAuthorityCode { get; set; }
    public int SecurityUserCode { get; set; }
    public int AuthorityCode { get; set; }
    public byte LocationCode { get; set; }
    public bool? IsDefault { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public bool NotificationSent { get; set; }
    public string? AuthoritySerial { get; set; }
    public string? AuthorityName { get; set; }
    public string? UserName { get; set; }
    public string? UserFullName { get; set; }
    public int? CreatedBy { get; set; }
    public DateTime? CreationDate { get; set; }
    public bool IsDeleted { get; set; }
    public int? DeletedBy { get; set; }
    public DateTime? DeletedDate { get; set; }
}
