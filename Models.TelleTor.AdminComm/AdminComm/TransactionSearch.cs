/*
 * Gathers the filters for searching transactions on top of QuickSearchDto: serial, subject, date
 * ranges in Gregorian and Hijri form, priority, category, status, authorities, location, year,
 * pending and duration flags, and a parallel set of filters for related transactions. Most filters
 * are nullable, so a missing criterion is carried as null rather than as a default value.
 */
using System.Collections.Generic;
using SharedKernel.Global.Dto;
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm;

public class TransactionSearch : QuickSearchDto
{
    /// <summary>
    /// Assigning null! to a nullable value type just stores null, so these initializers leave each
    /// filter unset on a new instance.
    /// </summary>
    public long? SrchTransactionSerial { get; set; } = null!;
    public string? SrchSubject { get; set; } = null!;
    public DateTime? SrchTransactionDate { get; set; } = null!;
    public DateTime? SrchToTransactionDate { get; set; } = null!;
    public DateTime? SrchCreationDate { get; set; } = null!;
    public int? SrchPriorityDegreeCode { get; set; } = null!;
    public int? SrchTransactionCategoryCode { get; set; } = null!;
    public int? SrchTransactionStatusCode { get; set; } = null!;
    public byte? LocationCode { get; set; } = null!; 
    public int? SrchAuthorityCode { get; set; } = null!;
    public int? SrchExportAuthorityCode { get; set; } = null!;
    public int? SrchIsExternal { get; set; } = null!;
    public int? SrchPendingOnAuthority { get; set; } = null!;
    /// <summary>
    /// SrchACMode is a plain int, so it always has a value and is zero unless set.
    /// </summary>
    public int SrchACMode { get; set; }
    public int? SrchIsReceived { get; set; } = null!;
    public int? SrchYear { get; set; } = null!;
    /// <summary>
    /// srchUserLocations has no initializer, so it is null until a caller supplies the user's
    /// locations.
    /// </summary>
    public List<int> srchUserLocations { get; set; }
    /// <summary>
    /// The authority lists hold int? elements, so an entry in them can itself be null.
    /// </summary>
    public IEnumerable<int?> MyAuthoritiesIdz { get; set; } = null!;
    public int? TransactionCode { get; set; }
    /// <summary>
    /// SrchTransactionCode and SrchNotificationCode are strings, kept apart from the int?
    /// TransactionCode and notificationCode.
    /// </summary>
    public string?  SrchTransactionCode { set; get; }
    public int? notificationCode { get; set; }
    public string? SrchTransactionDateHijri { get; set; } = null!;
    public string? SrchToTransactionDateHijri { get; set; } = null!;
    public int? SrchIsExceededDuration { get; set; } = null!;
    public int? SrchSecurityUserCode { get; set; } = null!;
    public List<int?>? SrchOnAuthorityPending { get; set; } = null!;
    public IEnumerable<int?>? SrchAuthorityCodeList { get; set; } = null!;
    public IEnumerable<int?>? SrchExportAuthorityCodeList { get; set; } = null!;
    /// <summary>
    /// The filters ending in Related carry the criteria applied to related transactions, mirroring
    /// the serial, subject, date, status and external filters above.
    /// </summary>
    public long? SrchTransactionSerialRelated { get; set; } = null!;
    public string? SrchSubjectRelated { get; set; } = null!;
    public DateTime? SrchTransactionRelatedDate { get; set; } = null!;
    public DateTime? SrchToTransactionRelatedDate { get; set; } = null!;
    public int? SrchTransactionRelatedStatusCode { get; set; } = null!;
    public int? SrchIsExternalRelated { get; set; } = null!;
    /// <summary>
    /// These closing flags describe the search context, such as whether the user holds the AC
    /// authority, can export, or is searching for related transactions.
    /// </summary>
    public bool IsImageTransaction { get; set; }
    public string? SrchNotificationCode { get; set; }
    public bool SrchIsHavePending { get; set; }
    public int? SrchTransactionEnquiryStatusCode { get; set; }
    public bool IsAcAuthority { get; set; }
    public bool CanExportTransaction { get; set; }
    public int UserAuthorityCode { get; set; }
    public bool IsForRelated { get; set; }
}
