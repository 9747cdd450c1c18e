using GarbeRo.ViewModels.Base;

namespace GarbeRo.ViewModels
{
    /// <summary>
    /// View model of the menu page; the flyout and the home screen have view models of their own.
    /// </summary>
    public class MenuViewModel : ViewModelBase
    {
    }
}
