/*
 * Empty view model with no state or commands beyond those of ViewModelBase.
 */
using GarbeRo.Models;
using GarbeRo.Services.Login;
using GarbeRo.Settings;
using GarbeRo.ViewModels.Base;



namespace GarbeRo.ViewModels
{
    public class CALMETIXMainPageViewModel : ViewModelBase
    {
        public CALMETIXMainPageViewModel()
        { }
    }
}
