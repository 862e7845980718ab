/*
 * Plain data-transfer classes for administrative communication. They cover transaction history
 * entries and their display form, dashboard counts and chart points, statistics search filters,
 * archived transaction rows, and decisions with the authorities they go to. The classes hold only
 * auto-properties and have no logic, so whatever fills them decides every value. Save-oriented
 * classes carry numeric codes, while detail and display classes replace or add to those codes with
 * names. DecisionSaveDto nests file, authority and location lists, so a decision and its links
 * travel as one object.
 */
using System;
using System.Collections.Generic;
using Models.TelleTor.AdminComm.BasicData;

namespace Models.TelleTor.AdminComm
{
    /// <summary>
    /// One status change of a transaction: who changed it, when, between which authorities, and
    /// whether and when it was received. Each date has a separate Hijri string beside the DateTime,
    /// and nothing here keeps the two in step.
    /// </summary>
    public class TransactionHistoryDto
    {
        public int? TransactionHistoryCode { get; set; }
        public int TransactionCode { get; set; }
        public int TransactionStatusCode { get; set; }
        public int ChangedBy { get; set; }
        public DateTime ChangeDate { get; set; }
        public string? ChangeDateHijri { get; set; }
        public int AuthorityReleaseCode { get; set; }
        public int? AuthorityExportCode { get; set; }
        /// <summary>
        /// Non-nullable but initialised with null!, so a new instance holds null here until it is
        /// set; the ! only silences the compiler's nullable warning.
        /// </summary>
        public string Comment { get; set; } = null!;
        public int? TransactionReplyCode { get; set; }
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }

    }
    /// <summary>
    /// Display form of a history entry. The user and authority codes of TransactionHistoryDto are
    /// replaced by their names, while TransactionStatusCode and TransactionHistoryCode stay as
    /// codes next to TransactionStatusName.
    /// </summary>
    public class TransactionHistoryDetailDto
    {
        public int TransactionStatusCode { get; set; }
        public int TransactionHistoryCode { get; set; }
        public DateTime ChangeDate { get; set; }
        public string Comment { get; set; } = null!;
        public bool? IsRecieved { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }
        public string TransactionStatusName { get; set; } = null!;
        public string ChangedByName { get; set; } = null!;
        public string AuthorityReleaseName { get; set; } = null!;
        public string AuthorityExportName { get; set; } = null!;
        public string RecievedByName { get; set; } = null!;

    }
    public class TransactionCustomDashboardDto
    {
        public int? TransactionCode { get; set; }

        public int TransactionStatusCode { get; set; }

        public int TransactionsCount { get; set; }

        public int AuthorityCode { get; set; }
    }

    /// <summary>
    /// One chart slice. count is an integer tally with a double value beside it, color and category
    /// are for display, and FieldCode is an int key.
    /// </summary>
    public class TransactionStatistic
    {
        public int count { get; set; }
        public double value { get; set; }
        public string color { get; set; } = null!;
        public string category { get; set; } = null!;
        public int FieldCode { get; set; }
    }

    /// <summary>
    /// Dashboard start-up data: four counts plus the authorities and locations offered to the user.
    /// Both lists are nullable and have no initializer, so they start null.
    /// </summary>
    public class AdminCommDashboardPrepareIndexDto
    {
        public int OutgoingTransactionCount { get; set; }
        public int IncomingTransactionCount { get; set; }
        public int EmpTransactionsCount { get; set; }
        public int DecisionsCount { get; set; }
        public List<AuthorityDto>? UserAuthorities { get; set; }
        public List<LocationDto>? UserLocations { get; set; }
        
    }

 

    public class TransactionAuthoritiesStatisticsSearch
    {
        public int?  AuthorityCode { get; set; }
        /// <summary>
        /// The date bounds are non-nullable, so an unset range is DateTime.MinValue at both ends
        /// rather than null.
        /// </summary>
        public DateTime DtFromDate { get; set; }
        public DateTime DtToDate { get; set; }
        /// <summary>
        /// Declared non-nullable but never initialised, so a fresh instance holds null until a list
        /// is assigned.
        /// </summary>
        public List<int> SrchUserLocations { get; set; }
    }

    public class TransactionAuthoritiesPercentageSearch
    {
        /// <summary>
        /// The list itself and each entry in it may be null, because the element type is int?.
        /// </summary>
        public List<int?>  SrchAuthorityCodes { get; set; }
        public DateTime DtFromDate { get; set; }
        public DateTime DtToDate { get; set; }
        public List<int> SrchUserLocations { get; set; }
    }


    public class ArchivedTransactionDto
    {
        public int TransactionCode { get; set; }
        /// <summary>
        /// A byte, like LocationDto.LocationCode, so values range from 0 to 255; TransactionYear
        /// below is a byte too and has the same range.
        /// </summary>
        public byte LocationCode { get; set; }
        public int? TransactionSerial { get; set; }
        public byte? TransactionYear { get; set; }
        public string AuthoritySerial { get; set; } = null!;
        public DateTime TransactionDate { get; set; }
        public string? TransactionDateHijri { get; set; } = null!;
        public string Subject { get; set; } = null!;
        public bool IsExternal { get; set; }

        public string AuthorityName { get; set; } = null!;  
        public string PriorityDegreeName { get; set; } = null!;
        /// <summary>
        /// Holds both the flat PriorityDegreeName and an optional nested PriorityDegreeDto, and
        /// each is set independently of the other.
        /// </summary>
        public PriorityDegreeDto? PriorityDegree { get; set; }
    }


    public class ChartDto
    {
        /// <summary>
        /// FieldCode is typed object, so it can hold a key of any type. count here is a double,
        /// unlike the int count in TransactionStatistic, and categoryCode is a string.
        /// </summary>
        public object? FieldCode { get; set; }
        public double count { get; set; }
        public double value { get; set; }
        public string color { get; set; } = null!;
        public string category { get; set; } = null!;
        public string categoryCode { get; set; } = null!;
    }

    public class DecisionAuthorityDto
    {
        public int DecisionAuthorityCode { get; set; }
        public int DecisionCode { get; set; }
        public int AuthorityCode { get; set; }
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }
        public bool IsSelected { get; set; }
        public string? AuthoritySerial { get; set; }
        public string? AuthorityName { get; set; }

    }
   
    /// <summary>
    /// Has the same link fields as DecisionAuthorityDto but lacks IsSelected, AuthoritySerial and
    /// AuthorityName. Saving therefore carries only codes, the received flag and the receiving
    /// details.
    /// </summary>
    public class DecisionAuthoritySaveDto
    {
        public int DecisionAuthorityCode { get; set; }
        public int DecisionCode { get; set; }
        public int AuthorityCode { get; set; }
        public bool? IsRecieved { get; set; }
        public int? RecievedBy { get; set; }
        public DateTime? ReceivingDate { get; set; }
        public string? ReceivingDateHijri { get; set; }
    }


    public class DecisionSaveDto
    {
        public int? DecisionCode { get; set; }
        public byte LocationCode { get; set; }
        public int AuthorityCode { get; set; }
        public string? DecisionSerial { get; set; } = null;
        public byte DecisionYear { get; set; }
        public string DecisionTypeSerial { get; set; } = null!;
        public DateTime DecisionDate { get; set; }
        public string? DecisionDateHijri { get; set; }
        public string? Subject { get; set; } = null!;
        public string? Body { get; set; }
        public int DecisionTypeCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string? CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string? ModificationDateHijri { get; set; }
        public bool IsDraft { get; set; }

        /// <summary>
        /// Each of the three nested lists defaults to null, so a consumer has to handle null as
        /// well as an empty list.
        /// </summary>
        public List<DecisionFileDto>? DecisionFiles { get; set; }

        public List<DecisionAuthoritySaveDto>? DecisionAuthorities { get; set; }

        public List<DecisionLocationSaveDto>? DecisionLocations { get; set; }
        public string? NotificationUrl { get; set; }
    }
}
