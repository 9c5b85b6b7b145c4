/*
 * The child controls of an HCControl, as Windows Forms keeps them, plus the HCForm that hosts
 * the owner.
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
	}
}
