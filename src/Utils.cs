using System.Windows.Forms;

namespace AT89C2051Programmer
{
	static class Utils
	{
		private delegate void SetControlPropertyValueDelegate(Control control, string propertyName, object value);

		/// <summary>
		/// Sets the named property of a control. Called from another thread, the call is passed to
		/// the control's own thread and waited for, so updates keep their order.
		/// </summary>
		public static void SetControlPropertyValue(Control control, string propertyName, object value)
		{
			if (control.InvokeRequired)
			{
				control.Invoke(new SetControlPropertyValueDelegate(SetControlPropertyValue), control, propertyName, value);
			}
			else
			{
				control.GetType().GetProperty(propertyName).SetValue(control, value, null);
			}
		}
	}
}
