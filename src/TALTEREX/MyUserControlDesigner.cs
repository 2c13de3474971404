/*
 * Designer for CustomSplitContainer that lets each of its three panels host controls dropped at
 * design time, exposing them as Panel1, Panel2 and Panel3.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TALTEREX
{		
	class MyUserControlDesigner : ParentControlDesigner {

		public override void Initialize(System.ComponentModel.IComponent comp)
		{
			base.Initialize(comp);
			// The cast throws for any other component type.
			CustomSplitContainer c = (CustomSplitContainer)comp;

            EnableDragDrop(true);
            EnableDesignMode(c.panel1, "Panel1");
            EnableDesignMode(c.panel2, "Panel2");
            EnableDesignMode(c.panel3, "Panel3");

            c.IsAccessible = true;
            c.panel1.AllowDrop = true;
        }
    }
}
