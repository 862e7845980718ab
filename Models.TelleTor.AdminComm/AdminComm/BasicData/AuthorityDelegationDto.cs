/*
 * Describes a delegation between two authority codes over a FromDate to ToDate range, with
 * creation and change audit fields, Hijri date strings and names added for display.
 */
namespace Models.TelleTor.AdminComm.BasicData;

using System;
public class AuthorityDelegationDto
{
    public int? DelegationCode { get; set; }
    public int AuthorityCode { get; set; }
    public int DelegatorAuthorityCode { get; set; }
    public DateTime FromDate { get; set; }
    public DateTime ToDate { get; set; }
    public int RowStatusCode { get; set; }
    public int CreatedBy { get; set; }
    public DateTime CreationDate { get; set; }
    public string? CreationDateHijri { get; set; }
    /// <summary>
    /// The modification fields are nullable, so a record that has never been changed leaves them
    /// null.
    /// </summary>
    public int? ModifiedBy { get; set; }
    public DateTime? ModificationDate { get; set; }
    public string? ModificationDateHijri { get; set; }
    public string? AuthorityName { get; set; }
    public string? DelegatedAuthorityName { get; set; }
    public string? CreatorName { get; set; }
}
