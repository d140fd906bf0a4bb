/*
 * Contract for loading aircraft browse data and describing its active filter.
 */
using Alvoro.Models;


namespace Alvoro.Interfaces
{
    public interface IAircraftBrowseViewModelHelper
    {
        void Load();

        void SetFilterDescription();
    }
}
