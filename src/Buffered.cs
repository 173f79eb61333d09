/*
 * Two control subclasses force DoubleBuffered to true, drawing through an off-screen buffer to cut
 * flicker, and ignore any value assigned.
 */
using System.Windows.Forms;

namespace BeautoBalancer2Bulider
{
    internal class BufferedPictureBox : PictureBox
    {
        protected override bool DoubleBuffered
        {
            get { return true; }
            set { }
        }
    }

    internal class BufferedListView : ListView
    {
        protected override bool DoubleBuffered
        {
            get{return true;}
            set{}
        }
    }
}
