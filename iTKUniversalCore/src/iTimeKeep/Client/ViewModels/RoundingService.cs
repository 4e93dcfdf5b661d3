/*
 * Adjusts a decimal hour value in place, using a rounding option read from property settings and
 * the per-matter constraints held by the matter service. TryRounding picks one strategy. Each
 * strategy uses quarter-hour rounding when the matter forces fourths and tenth-hour rounding when
 * it forces tenths; otherwise it uses unit rounding or CalculateMinimal. The never-zero strategies
 * then raise a non-zero input that rounded below the smallest step by one step. The methods return
 * false only when a rounding helper throws inside the constraint branch; otherwise they return
 * true with value updated.
 */
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
    public class RoundingService : IRoundingService
    {
        private readonly IPropertyService _propertyService;
        private readonly IMatterService _matterService;
        public RoundingService(IPropertyService propertyService = null, IMatterService matterService = null)
        {
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
        }

        /// <summary>
        /// A null matter skips the option entirely and only applies CalculateMinimal. A null or
        /// unrecognised option falls back to TryAlwaysRoundUp, which makes it the default strategy.
        /// </summary>
        public bool TryRounding(ref decimal value, Matter matter)
        {
            if (matter == null)
            {
                return CalculateMinimal(ref value);
            }
            string roundingSyntax = _propertyService.RoundingOption();
            if (roundingSyntax != null)
            {
                switch (roundingSyntax)
                {
                    case "NEARESTUNITROUNDING":
                        return TryNearestUnitRounding(ref value, matter);
                    case "NEVERZEROALWAYSDOWNROUNDING":
                        return TryNeverZeroAlwaysDownRounding(ref value, matter);
                    case "NEVERZERONEARESTUNITROUNDING":
                        return TryNeverZeroNearestUnitRounding(ref value, matter);
                }
            }
            return TryAlwaysRoundUp(ref value, matter);
        }

        private bool TryAlwaysRoundUp(ref decimal value, Matter matter)
        {
            // A matter with no entry in MatterConstraints skips the try block and goes straight to
            // unit rounding. A matter that has constraints but forces neither quarters nor tenths
            // only gets CalculateMinimal, with no unit rounding.
            if (_matterService.MatterConstraints.GetValueOrDefault(matter.MatterId, null) is MatterConstraints matterConstraints)
            {
                try
                {
                    if (matterConstraints.Force4thsOfHour == true)
                    {
                        // This method differs from TryNearestUnitRounding only in passing true to
                        // each rounding helper.
                        value = value.RoundToQuarter(true);
                    }
                    else if (matterConstraints.Force10thsOfHour == true)
                    {
                        value = value.RoundToTenth(true);
                    }
                    else
                    {
                        CalculateMinimal(ref value);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            value = value.RoundToUnit(true);
            return true;
        }

        private bool TryNearestUnitRounding(ref decimal value, Matter matter)
        {
            if (_matterService.MatterConstraints.GetValueOrDefault(matter.MatterId, null) is MatterConstraints matterConstraints)
            {
                try
                {
                    if (matterConstraints.Force4thsOfHour == true)
                    {
                        value = value.RoundToQuarter();
                    }
                    else if (matterConstraints.Force10thsOfHour == true)
                    {
                        value = value.RoundToTenth();
                    }
                    else
                    {
                        CalculateMinimal(ref value);
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            value = value.RoundToUnit();
            return true;
        }

        /// <summary>
        /// Unlike the two methods above, a matter whose constraints force neither quarters nor
        /// tenths falls through to unit rounding here, not to CalculateMinimal.
        /// </summary>
        private bool TryNeverZeroAlwaysDownRounding(ref decimal value, Matter matter)
        {
            decimal num = 0m;
            if (_matterService.MatterConstraints.GetValueOrDefault(matter.MatterId, null) is MatterConstraints matterConstraints)
            {
                try
                {
                    if (matterConstraints.Force4thsOfHour == true)
                    {
                        num = value.RoundToQuarter(false);
                        // Never-zero rule: if rounding gives less than a quarter for a non-zero
                        // input, a quarter is added. For example, if 0.1 rounds to 0 the result is
                        // 0.25, while an input of exactly 0 stays 0.
                        value = ((num < 0.25m && value != 0m) ? (num + 0.25m) : num);
                        return true;
                    }
                    if (matterConstraints.Force10thsOfHour == true)
                    {
                        num = value.RoundToTenth(false);
                        value = ((num < 0.1m && value != 0m) ? (num + 0.1m) : num);
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            num = value.RoundToUnit(false);
            // The same rule with a step of 0.01: a non-zero value whose rounded result is below
            // 0.01 becomes that result plus 0.01.
            value = ((num < 0.01m && value != 0m) ? (num + 0.01m) : num);
            return true;
        }

        /// <summary>
        /// Same shape as TryNeverZeroAlwaysDownRounding, but it calls the rounding helpers without
        /// an argument.
        /// </summary>
        private bool TryNeverZeroNearestUnitRounding(ref decimal value, Matter matter)
        {
            decimal num = 0m;
            if (_matterService.MatterConstraints.GetValueOrDefault(matter.MatterId, null) is MatterConstraints matterConstraints)
            {
                try
                {
                    if (matterConstraints.Force4thsOfHour == true)
                    {
                        num = value.RoundToQuarter();
                        value = ((num < 0.25m && value != 0m) ? (num + 0.25m) : num);
                        return true;
                    }
                    if (matterConstraints.Force10thsOfHour == true)
                    {
                        num = value.RoundToTenth();
                        value = ((num < 0.1m && value != 0m) ? (num + 0.1m) : num);
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            num = value.RoundToUnit();
            value = ((num < 0.01m && value != 0m) ? (num + 0.01m) : num);
            return true;
        }

        /// <summary>
        /// Raises only positive values below 0.01 to exactly 0.01, so 0.004 becomes 0.01. Zero,
        /// negative values and values of 0.01 or more are left unchanged, and the result is always
        /// true.
        /// </summary>
        private bool CalculateMinimal(ref decimal value)
        {
            if (value > 0m && value < 0.01m)
            {
                value = 0.01m;
            }
            return true;
        }
    }

}
