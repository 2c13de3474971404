/*
 * A user control that, on every resize, stretches three panels to full height and places panel1
 * and panel2 as equal halves, with panel3 as a SidePadding-wide divider between them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TALTEREX
{
    [Browsable(true)
    , DesignTimeVisible(true)
    , ToolboxItem(true)
     , Designer(typeof(MyUserControlDesigner))
    ]
    public partial class CustomSplitContainer : UserControl
    {


        #region Private Members
        private IContainer components;

        private int SidePadding = 10;
        #endregion

        public CustomSplitContainer()
        {
        	
            InitializeComponent();
        }

        protected override void OnResize(System.EventArgs e)
        {
        	
            panel1.Top = 0;
            panel1.Height = this.Height;
            panel1.Left = 0;
            // Example: a width of 400 with padding 10 puts panel1 at 0 to 195, panel3 at 195 to
            // 205 and panel2 at 205 to 400.
            panel1.Width = (this.Width / 2) -(SidePadding/2);
            
          
            panel2.Top = 0;
            panel2.Height = this.Height;
            panel2.Width = (this.Width / 2)-(SidePadding/2);
            panel2.Left = (this.Width / 2)+(SidePadding/2);



            panel3.Top = 0;
            panel3.Height = this.Height;
            panel3.Left = (this.Width / 2)-(SidePadding/2);
            panel3.Width = SidePadding;
            

			// The base call, which raises Resize, comes after the layout so that handlers see the
			// new panel bounds.
			base.OnResize(e);
        }


        private void CustomSplitContainer_Click(object sender, System.EventArgs e)
        {
            // A click on the control itself moves the selection to panel1.
            panel1.Select();
        }

        private void CustomSplitContainer_ControlAdded(object sender, ControlEventArgs e)
        {

        }

        private void panel1_ControlAdded(object sender, ControlEventArgs e)
        {
        	
        }
    }

}
