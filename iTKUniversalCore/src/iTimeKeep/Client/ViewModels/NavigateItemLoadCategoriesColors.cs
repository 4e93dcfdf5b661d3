/*
 * Navigation step that awaits loading the user's category colors and then moves the queue on.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services.CategoryColorCode;

using JetBrains.Annotations;

using Splat;

namespace iTimeKeep.Client.ViewModels
{
    public class NavigateItemLoadCategoriesColors : INavigationItem, IEnableLogger
    {
        #region fields

        private readonly ICategoryColorCodeService _categoryColorCodeService;       

        #endregion

        public NavigateItemLoadCategoriesColors(ICategoryColorCodeService categoryColorCodeService = null)        
        {
            _categoryColorCodeService = categoryColorCodeService ?? Factory.Resolve<ICategoryColorCodeService>();
        }
        
        public string Name => "NavigateItemLoadCategoriesColors";

        [UsedImplicitly]
        public async Task Invoke(Func<Task> next)
        {            
            this.Log().Debug("Executing Navigation Item " + Name);
            // Categories finish loading before the next step starts; if loading throws, next is
            // not called and the queue stays on this step.
            await _categoryColorCodeService.LoadCategoriesForUser();            
            await next();            
        }
    }
}
