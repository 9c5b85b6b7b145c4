/*
 * The child controls of an HCControl, as Windows Forms keeps them, plus the HCForm that hosts
 * the owner. Controls are added on the owner's thread.
 */
using System.Windows.Forms;

namespace Drarevex.Core {
	public class HCControlCollection : Control.ControlCollection {
		public HCControlCollection(HCControl NewOwner)
			: base(NewOwner) {
		}

		/// <summary>
		/// The HCForm the owning control sits on, or null while it is on none.
		/// </summary>
		public HCForm HostForm {
			get { return Owner.FindForm() as HCForm; }
		}

		/// <summary>
		/// Adds the control on the owner's thread, also when a page fills itself from a worker
		/// thread (the start page adds its news there).
		/// </summary>
		public override void Add(Control Value) {
			if (Owner.InvokeRequired) {
				Owner.Invoke((MethodInvoker)delegate { base.Add(Value); });
			} else {
				base.Add(Value);
			}
		}
	}
}
