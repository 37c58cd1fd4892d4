/*
 * Holds an employee's name parts and number and gives value equality over all four, so two
 * instances with the same text compare equal and hash alike.
 */
namespace CALBETOR.Mobile.FL.CrossPlatform.Library.DomainModel.CloudStorage.Signature
{
	public class QueueEmployee
	{
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Suffix { get; set; }
		public string EmployeeNo { get; set; }

		protected bool Equals(QueueEmployee other)
		{
			return string.Equals(FirstName, other.FirstName) && string.Equals(LastName, other.LastName) && string.Equals(Suffix, other.Suffix) && string.Equals(EmployeeNo, other.EmployeeNo);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires an exact type match, so a subclass instance never equals a plain
			// QueueEmployee.
			if (obj.GetType() != GetType()) return false;
			return Equals((QueueEmployee) obj);
		}

		public override int GetHashCode()
		{
			// Unchecked lets the multiply-by-397 chain wrap on overflow instead of throwing, and
			// null fields contribute zero.
			unchecked
			{
				var hashCode = (FirstName != null ? FirstName.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (LastName != null ? LastName.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (EmployeeNo != null ? EmployeeNo.GetHashCode() : 0);
				hashCode = (hashCode * 397) ^ (Suffix != null ? Suffix.GetHashCode() : 0);
				return hashCode;
			}
		}
	}
}
