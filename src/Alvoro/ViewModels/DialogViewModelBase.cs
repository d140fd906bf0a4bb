/*
 * Base for dialog view models, passing the container to ViewModelBase unchanged.
 */
using GarveRen;
namespace Alvoro.ViewModels
{
    public class DialogViewModelBase : ViewModelBase
    {
        public DialogViewModelBase(IIocContainer iocContainer) : base(iocContainer)
        {
        }
    }
}
