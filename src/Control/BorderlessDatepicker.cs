/*
 * Derives from the Xamarin.Forms DatePicker and adds nothing; its empty constructor keeps the base
 * defaults.
 */
namespace GarbeRo.Control
{
    public class BorderlessDatepicker : Xamarin.Forms.DatePicker
    {
        public BorderlessDatepicker()
        {
        }
    }
}
