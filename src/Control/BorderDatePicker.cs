/*
 * Subclasses the Xamarin.Forms DatePicker without adding members or behaviour of its own.
 */
using Xamarin.Forms;
namespace GarbeRo.Control
{
    public class BorderDatePicker:DatePicker
    {
        public BorderDatePicker()
        {
        }
    }
}
