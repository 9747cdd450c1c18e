/*
 * Derives from the Xamarin.Forms Entry with an empty constructor and no extra members.
 */
using Xamarin.Forms;

namespace GarbeRo.Controls
{
    public class BorderlessEntry : Xamarin.Forms.Entry
    {
        public BorderlessEntry()
        {
        }
    }
}
