/*
 * Search filter for authority delegations that adds optional authority, delegator, date-range and
 * authority-id-list criteria to the base quick-search fields.
 */
using SharedKernel.Global.Dto;
using System;
using System.Collections.Generic;

namespace Models.TelleTor.AdminComm.BasicData;

public class AuthorityDelegationSearchDto : QuickSearchDto
{
    public int? SrcAuthority { get; set; }

    public int? SrcDelegatorAuthority { get; set; }
    public DateTime? SrcFromDate { get; set; }
    public DateTime? SrcToDate { get; set; }
    public List<int>? AuthoritiesIdzList { get; set; }
}
