/*
 * Pairs an employee with pay periods and builds a display label from the employee's fields.
 */
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature
{
	public class EmployeeQueue
	{
		public QueueEmployee Employee { get; set; }
		public string DisplayText => GetDisplayText();
		public IReadOnlyList<PayPeriod> PayPeriods { get; set; }

		/// <summary>
		/// Only the ends are trimmed, so a null Employee yields "-".
		/// </summary>
		private string GetDisplayText()
		{
			return (Employee?.EmployeeNo?.Trim() + " - " + Employee?.FirstName + " " + Employee?.LastName + " " + Employee?.Suffix).Trim();
		}
	}
}
