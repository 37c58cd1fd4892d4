/*
 * Validates one dashboard tile setting against the known tile names from
 * DashboardSettingBusiness.TileList and against the full list of settings passed to the
 * constructor. The Must checks in the constructor run only under their When conditions: a nonzero
 * position must be unique in that list, a disabled module's tile must not be toggled, and an
 * untoggled tile must sit at position 0.
 */
using FluentValidation;
using CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage;
using System.Collections.Generic;
using System.Linq;


namespace CALBETOR.Mobile.FL.CrossPlatform.Library.Business.Validators
{
    public class DashboardSettingValidator : AbstractValidator<DashboardSetting>
    {
        private List<string> tileList;
        private List<DashboardSetting> DashboardSettings { get; set; }

        public DashboardSettingValidator(List<DashboardSetting> dashboardSettings)
        {
            tileList = DashboardSettingBusiness.TileList;
            DashboardSettings = dashboardSettings;
            RuleFor(o => tileList.Contains(o.TileName));
            When(o => o.Position != 0, () =>
            {
                // The check counts all settings in the list with this position and passes only on
                // exactly one, so positions 1, 2, 2 make position 2 fail.
                RuleFor(o => o.Position).Must(DuplicateTilePostionCheck).WithMessage("Duplicate tile positon detected");
            });
            When(o => o.IsEnabled == false, () =>
            {
                RuleFor(o => o.IsToggled).Must(ToggledWhenNotEnabledCheck).WithMessage("Tile cannot be toggled if module is not enabled");
            });
            When(o => o.IsToggled == false, () =>
            {
                RuleFor(o => o.Position).Must(UnToggledTileZeroPositionCheck).WithMessage("Error with dashboard tile positon");
            });

        }
        //Validation Logic
        public bool IsKnownTileName(string tileName)
        {
            if (tileList.Contains(tileName))
            {
                return true;
            }
            else { return false; }
        }

        public bool ToggledWhenNotEnabledCheck(bool isToggled)
        {
            // Runs only for disabled modules, so it passes just when the tile is not toggled.
            if (isToggled == true)
            {
                return false;
            }
            else { return true; }
        }

        public bool UnToggledTileZeroPositionCheck(int? position)
        {
            // A null position is not equal to 0, so it fails here just like a nonzero one.
            if (position != 0)
            {
                return false;
            }
            else return true;
        }

        public bool DuplicateTilePostionCheck(int? postion)
        {
            if (DashboardSettings.Where(x => x.Position == postion).Count() == 1)
            {
                return true;
            }
            return false;
        }
    }
}
