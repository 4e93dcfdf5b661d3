/*
 * Caches the user's timer categories fetched from the web API service and forwards category
 * assignment for a time entry. Categories returns the list from the most recent load: it is empty
 * before any load and is reset to empty when the load reports an error status.
 */
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services.CategoryColorCode
{
  public class CategoryColorCodeService : ICategoryColorCodeService
  {
    private readonly IAlvatiaWebApiService _alvatiaWebApiService;
    private List<TimerCategory> _categories = new List<TimerCategory>();

    public CategoryColorCodeService(IAlvatiaWebApiService alvatiaWebApiService = null)
    {
      // The factory's instance wins; the constructor argument is used only when Factory.Resolve
      // gives null.
      _alvatiaWebApiService = Factory.Resolve<IAlvatiaWebApiService>() ?? alvatiaWebApiService;
    }

    public async Task LoadCategoriesForUser()
    {
      var categories = await _alvatiaWebApiService.GetTimerCategoriesForUser();
      _categories = !categories.Status.IsError() ? categories.Response : new List<TimerCategory>();
    }

    public List<TimerCategory> Categories
    {
      get => _categories;
    }

    public async Task AssignCategoryTimeEntry(string timeEntryId, int? categoryId)
    {
      await _alvatiaWebApiService.SetTimerCategory(categoryId, timeEntryId);
    }
  }
}
