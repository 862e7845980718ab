using System.Net.Http.Json;
using DALTATO.ExtensionMethods.Paging;
using Models.TelleTor.AdminComm.BasicData;

namespace TelleTor.Tests;

/// <summary>Rows a job needs, made through the program's own endpoints.</summary>
public static class Seed
{
    public static async Task<int> Authority(HttpClient client, byte kind = 3, byte location = 1, string name = null)
    {
        name ??= TestDb.Unique("Authority");
        var dto = new AuthorityDto { AuthoritySerial = name[^6..], ExternalAuthoritySerial = "X" + name[^5..], Name = name, Arabic_Name = "ع " + name, ShortName = "S", LocationCode = location, AuthorityKind = kind, IsActive = true };
        await client.PostAsJsonAsync("/api/Authority", dto).Ok();
        var page = await (await client.PostAsJsonAsync($"/api/Authority/GetAllSearch?locationCode={location}", new PagingRequest())).Read<PagingResult<AuthorityDto>>();
        return page.Items.Single(p => p.Name == name).AuthorityCode.Value;
    }

    /// <summary>Assigns the user to the authority (as the user's default there) and returns the assignment's code.</summary>
    public static async Task<int> AssignUser(HttpClient client, int userCode, int authorityCode, bool isDefault = true, byte location = 1)
    {
        var dto = new SecurityUserAuthorityDto { SecurityUserCode = userCode, AuthorityCode = authorityCode, LocationCode = location, IsDefault = isDefault, StartDate = DateTime.Today.AddDays(-1), EndDate = DateTime.Today.AddYears(1) };
        await client.PostAsJsonAsync("/api/UserAuthorities", dto).Ok();
        var page = await (await client.PostAsJsonAsync("/api/UserAuthorities/GetAllSearch", new UserAuthoritiesSearchDto { SrcUserCode = userCode, SrcAuthorityCode = authorityCode })).Read<PagingResult<SecurityUserAuthorityDto>>();
        return page.Items.Single().SecurityUserAuthorityCode.Value;
    }
}
