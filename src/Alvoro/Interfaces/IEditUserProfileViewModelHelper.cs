namespace Alvoro.Interfaces
{
    /// <summary>
    /// The profile view model's helper; it offers nothing beyond holding the model.
    /// </summary>
    public interface IEditUserProfileViewModelHelper
    {
    }
}
