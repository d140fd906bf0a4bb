/*
 * Backs a battery list screen with seven include filters: active, retired, and the NiCd, NiMH,
 * LiPo, LiFe and graphene chemistries, each in a property that raises change notification. On
 * construction the saved flags are read from the current user's profile, and then the helper loads
 * the list, so the first load reflects them. SetFilter replaces the flags, reloads, and refreshes
 * the description through the helper. SaveCurrentFilterToUserProfile copies the given flags into
 * the user record and persists it through the mobile client.
 */
using System.Threading.Tasks;
using Alvoro.Helpers;
using Alvoro.Interfaces;
using Alvoro.Models;
using GarveRen;

namespace Alvoro.ViewModels
{
    public class BatteryBrowseViewModel : BrowseViewModelBase<BatteryListItem>
    {
        private Interfaces.IBatteryBrowseViewModelHelper _batteryBrowseViewModelHelper;
        /// <summary>
        /// The default helper is created on the first get and receives this view model; a helper
        /// assigned before any get replaces it, and the default one is never built.
        /// </summary>
        public Interfaces.IBatteryBrowseViewModelHelper BatteryBrowseViewModelHelper { get => _batteryBrowseViewModelHelper ?? (_batteryBrowseViewModelHelper = new BatteryBrowseViewModelHelper(this)); set => _batteryBrowseViewModelHelper = value; }

        public bool AutomaticallyInsert { get; set; }

        /// <summary>
        /// These defaults last only when CurrentUser is null, because otherwise the profile values
        /// overwrite them; retired batteries start excluded and all chemistries start included.
        /// </summary>
        private bool _filterIncludeActiveBatteries = true;
        public bool FilterIncludeActiveBatteries
        {
            get => _filterIncludeActiveBatteries;
            set
            {
                // The guard means a notification fires only when the stored value actually
                // changes.
                if (value == _filterIncludeActiveBatteries) return;
                _filterIncludeActiveBatteries = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeRetiredBatteries;
        public bool FilterIncludeRetiredBatteries
        {
            get => _filterIncludeRetiredBatteries;
            set
            {
                if (value == _filterIncludeRetiredBatteries) return;
                _filterIncludeRetiredBatteries = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeNicad = true;
        public bool FilterIncludeNicad
        {
            get => _filterIncludeNicad;
            set
            {
                if (value == _filterIncludeNicad) return;
                _filterIncludeNicad = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeNiMH = true;
        public bool FilterIncludeNiMH
        {
            get => _filterIncludeNiMH;
            set
            {
                if (value == _filterIncludeNiMH) return;
                _filterIncludeNiMH = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeLipo = true;
        public bool FilterIncludeLipo
        {
            get => _filterIncludeLipo;
            set
            {
                if (value == _filterIncludeLipo) return;
                _filterIncludeLipo = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeLife = true;
        public bool FilterIncludeLife
        {
            get => _filterIncludeLife;
            set
            {
                if (value == _filterIncludeLife) return;
                _filterIncludeLife = value;
                NotifyPropertyChanged();
            }
        }

        private bool _filterIncludeGraphene = true;
        public bool FilterIncludeGraphene
        {
            get => _filterIncludeGraphene;
            set
            {
                if (value == _filterIncludeGraphene) return;
                _filterIncludeGraphene = value;
                NotifyPropertyChanged();
            }
        }

        private readonly IIocContainer _iocContainer;

        /// <summary>
        /// Profile settings are applied before the helper's Load so the first list uses the saved
        /// filter; since an object initializer runs after the constructor, this first load always
        /// uses the default helper.
        /// </summary>
        public BatteryBrowseViewModel(IIocContainer iocContainer, bool automaticallyInsert) : base(iocContainer, "battery.png", "BatteryUpdated", false)
        {
            AutomaticallyInsert = automaticallyInsert;
            _iocContainer = iocContainer;
            LoadCurrentSettingsFromUserProfile();
            BatteryBrowseViewModelHelper.Load();
        }

        public void LoadCurrentSettingsFromUserProfile()
        {
            if (CurrentUser == null)
                return;
            FilterIncludeActiveBatteries = CurrentUser.BBS_Active;
            FilterIncludeRetiredBatteries = CurrentUser.BBS_Retired;
            FilterIncludeNicad = CurrentUser.BBS_Nicad;
            FilterIncludeNiMH = CurrentUser.BBS_NiMH;
            FilterIncludeLipo = CurrentUser.BBS_Lipo;
            FilterIncludeLife = CurrentUser.BBS_Life;
            FilterIncludeGraphene = CurrentUser.BBS_Graphene;
            // If either Active or Retired is saved as true, the profile values stand as read. If
            // both are false, all seven flags are reset to true, so a saved (false, false, true,
            // true, false, false, false) becomes all true.
            if (FilterIncludeActiveBatteries || FilterIncludeRetiredBatteries)
                return;
            FilterIncludeActiveBatteries = true;
            FilterIncludeRetiredBatteries = true;
            FilterIncludeNicad = true;
            FilterIncludeNiMH = true;
            FilterIncludeLipo = true;
            FilterIncludeLife = true;
            FilterIncludeGraphene = true;
        }

        /// <summary>
        /// Reloads through the helper using whatever filter flags are currently set.
        /// </summary>
        public override void Load()
        {
            BatteryBrowseViewModelHelper.Load();
        }

        /// <summary>
        /// The flags are assigned before the helper calls so the reload and the description both
        /// read the new state; nothing is saved to the profile, and the both-false reset does not
        /// apply here.
        /// </summary>
        public void SetFilter(bool active, bool retired, bool nicad, bool NiMH, bool lipo, bool life, bool graphene)
        {
            FilterIncludeActiveBatteries = active;
            FilterIncludeRetiredBatteries = retired;
            FilterIncludeNicad = nicad;
            FilterIncludeNiMH = NiMH;
            FilterIncludeLipo = lipo;
            FilterIncludeLife = life;
            FilterIncludeGraphene = graphene;
            BatteryBrowseViewModelHelper.Load();
            BatteryBrowseViewModelHelper.SetFilterDescription();
        }

        /// <summary>
        /// Stores the arguments rather than the current properties, so saving does not alter what
        /// is displayed; returns without saving when CurrentUser is null. An all-false filter is
        /// saved as given and becomes all true only on the next LoadCurrentSettingsFromUserProfile.
        /// </summary>
        public async Task SaveCurrentFilterToUserProfile(bool active, bool retired, bool nicad, bool NiMH, bool lipo, bool life, bool graphene)
        {
            if (CurrentUser == null)
                return;
            CurrentUser.BBS_Active = active;
            CurrentUser.BBS_Retired = retired;
            CurrentUser.BBS_Nicad = nicad;
            CurrentUser.BBS_NiMH = NiMH;
            CurrentUser.BBS_Lipo = lipo;
            CurrentUser.BBS_Life = life;
            CurrentUser.BBS_Graphene = graphene;
            await _iocContainer.AlvoroMobileClient.SaveAsync(CurrentUser);

        }
    }
}
