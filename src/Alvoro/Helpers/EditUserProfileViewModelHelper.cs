/*
 * Keeps the edit-profile view model given at construction and adds no behavior beyond holding that
 * reference.
 */
using Alvoro.Interfaces;
using Alvoro.ViewModels;

namespace Alvoro.Helpers
{
    public class EditUserProfileViewModelHelper : IEditUserProfileViewModelHelper
    {
        private readonly EditUserProfileViewModel _model;

        public EditUserProfileViewModelHelper(EditUserProfileViewModel model)
        {
            _model = model;
        }
    }
}
