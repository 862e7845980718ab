/*
 * Represents an employee transaction: the employee, the date with its Hijri string, the type,
 * subject, body, priority, status and routing type, plus audit fields. Navigation properties reach
 * the referenced lookup rows, users, employee and location. Collections hold the attached files,
 * the status history entries and the linked transactions.
 */
using DAL.TelleTor.Entities.AdminComm.BasicData;
using System;
using System.Collections.Generic;

namespace DAL.TelleTor.Entities.AdminComm
{
    public class AcEmpTransaction
    {
        public int EmpTransactionCode { get; set; }
        /// <summary>
        /// This is declared as Byte, the same type as the decision location code, so location codes
        /// run from 0 to 255.
        /// </summary>
        public Byte LocationCode { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime TransactionDate { get; set; }
        public string TransactionDateHijri { get; set; }
        public int TransactionTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int PriorityDegreeCode { get; set; }
        public int EmpTransactionStatusCode { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public int? ModifiedBy { get; set; }
        public DateTime? ModificationDate { get; set; }
        public string ModificationDateHijri { get; set; }
        public int RoutingType { get; set; }
        /// <summary>
        /// Track, user type and the transferred flag are nullable. A transaction can be stored
        /// without a track or a user type, and the flag has three states: true, false or unset.
        /// </summary>
        public int? TrackCode { get; set; }
        public int? UserTypeCode { get; set; }
        public bool? IsTransferredToAdmins { get; set; }


        public virtual SecurityUser CreatedByNavigation { get; set; }

        public virtual AcEmpTransactionStatus EmpTransactionStatusCodeNavigation { get; set; }

        public virtual SharedKernel.Global.Entities.Employee EmployeeCodeNavigation { get; set; }

        public virtual SharedKernel.Global.Entities.Location LocationCodeNavigation { get; set; }

        public virtual SecurityUser ModifiedByNavigation { get; set; }

        public virtual AcPriorityDegree PriorityDegreeCodeNavigation { get; set; }

        public virtual AcTrack TrackCodeNavigation { get; set; }

        public virtual AcTransactionType TransactionTypeCodeNavigation { get; set; }

        public virtual UserType UserTypeCodeNavigation { get; set; }

        /// <summary>
        /// Nothing starts these collections here, so code must expect null until they are assigned
        /// or loaded.
        /// </summary>
        public virtual ICollection<AcEmpTransactionFile> TransactionFiles { get; set; }

        public virtual ICollection<AcEmpTransactionHistory> TransactionHistories { get; set; }

        public virtual ICollection<AcTransaction> AcTransactions { get; set; }

    }
}
