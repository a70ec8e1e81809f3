using System.Windows.Forms;
using chat;
using Xunit;

namespace BWScanner.Tests
{
    public class ChatTests
    {
        [Fact]
        public void WrappedMessageMeasuresTaller()
        {
            using (Form form = new Form())
            {
                MultiLineListBox box = new MultiLineListBox();
                box.Width = 150;
                box.Items.Add("short");
                box.Items.Add("a message long enough to wrap over more than one line of this narrow box");
                form.Controls.Add(box);
                form.Show();
                Assert.True(box.GetItemHeight(1) > box.GetItemHeight(0));
            }
        }
    }
}
