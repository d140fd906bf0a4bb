/*
 * Contract for loading battery browse data and describing its filter.
 */
using Alvoro.Models;


namespace Alvoro.Interfaces
{
    public interface IBatteryBrowseViewModelHelper
    {
        void Load();

        void SetFilterDescription();
    }
}
