/*
 * Serves endpoints for authorities through IAuthorityAppService: read by id, create, update,
 * delete, a paged search by location, and several unpaged lookups by location or user. Write
 * actions attach the request's audit details to LogData before the service call. The lookups just
 * forward their arguments and return lists. Every failure is turned into a response by
 * DALTATOException.GetException.
 */
using BLL.TelleTor.IAppService;
using BLL.TelleTor.IAppService.AdminComm.BasicData;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Models.TelleTor.AdminComm.BasicData;
using SharedKernel.Global.Exceptions;
using SharedKernel.Global.Filters;
using DALTATO.ApiCoreBase;
using DALTATO.Integration;
using DAL.TelleTor;
using SharedKernel.Global.Helper;
using DALTATO.ExtensionMethods.Paging;

namespace API.TelleTor.Controllers.AdminComm.BasicData;

public class AuthorityController : DALTATOControllerBaseController
{
    private readonly IAuthorityAppService _appService;

    public AuthorityController(
        IAuthorityAppService appService,
        IConfiguration configuration,
        IIntegrationManagerForCore integrationManager) : base(configuration, integrationManager)
    {
        _appService = appService;
    }

    [DALTATOPermissionAction(new[] { 2015 })]
    [HttpGet("{id}")]
    public async Task<IActionResult> Get(int id)
    {
        try
        {
            AuthorityDto item = _appService.GetById(id);

            return GetOk(item);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2014, 2017 })]
    [HttpPost]
    public async Task<IActionResult> Post([FromBody] AuthorityDto model)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // The one-argument Save creates, and the two-argument overload in Put updates, with
            // the route id passed separately from the body.
            int result = _appService.Save(model);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2015, 2017 })]
    [HttpPut("{id}")]
    public async Task<IActionResult> Put([FromBody] AuthorityDto model, int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            int result = _appService.Save(model, id);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2016 })]
    [HttpDelete("{id}")]
    public async Task<IActionResult> Delete(int id)
    {
        try
        {
            _appService.LogData = HeaderData.CreateLogData(IPAddress, ActionBy, MenuCode, WinUserName, IsAuditingDataEnabled);

            // Delete maps to the service's Remove method, and only the id is passed.
            int result = _appService.Remove(id);
            return GetOk(result);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [DALTATOPermissionAction(new[] { 2013 })]
    [HttpPost("GetAllSearch")]
    public async Task<IActionResult> GetAllSearch(byte? locationCode, PagingRequest pagingRequest)
    {
        try
        {
            // locationCode is a nullable byte, so it is null when not supplied, and it travels
            // with the paging request to GetAuthoritySearch. The result is a PagingResult rather
            // than a plain list.
            PagingResult<AuthorityDto> items = _appService.GetAuthoritySearch(locationCode, pagingRequest);

            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    /// <summary>
    /// Two verb attributes sit on this action: a bare HttpGet and HttpPost with the
    /// GetAuthoritiesList template. The same action therefore answers a GET on the controller's own
    /// route and a POST on GetAuthoritiesList, returning GetAll's read-only list either way.
    /// </summary>
    [HttpGet]
    [HttpPost("GetAuthoritiesList")]
    public async Task<IActionResult> GetAuthoritiesList()
    {
        try
        {
            IReadOnlyList<AuthorityDto> items = _appService.GetAll();
            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [HttpGet("GetAuthorityByLoactionCode/{locationCode}")]
    public async Task<IActionResult> GetAuthorities(byte locationCode)
    {
        try
        {
            // locationCode is a byte, so only route values from 0 to 255 fit it.
            List<AuthorityDto> items = _appService.GetAuthoritiesByLocation(locationCode);
            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [HttpPost("GetAuthoritiesUserLocations")]
    public async Task<IActionResult> GetAuthoritiesUserLocations(List<int> srchUserLocations)
    {
        try
        {
            // The location ids come as a list of ints, although the single-location lookups in
            // this controller take a byte.
            List<AuthorityDto> items = _appService.GetAuthoritiesUserLocations(srchUserLocations);
            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [HttpGet("GetAuthoritiesByLocationOther/{locationCode}")]
    public async Task<IActionResult> GetAuthoritiesByLocationOther(byte? locationCode)
    {
        try
        {
            // The parameter is declared byte? and passed as is to GetAuthoritiesByLocationOther,
            // even though here it comes from a route segment.
            List<AuthorityDto> items = _appService.GetAuthoritiesByLocationOther(locationCode);
            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }

    [HttpGet("GetUserAuthorities")]
    public async Task<IActionResult> GetUserAuthorities(int userCode, byte locationCode)
    {
        try
        {
            // userCode and locationCode are not in the route template, so they come from request
            // values other than the path. The result is the list the service returns for that user
            // at that location.
            List<AuthorityDto> items = _appService.GetUserAuthorities(userCode, locationCode);
            return GetOk(items);
        }
        catch (Exception ex)
        {
            return await DALTATOException.GetException(ex);
        }
    }
}
