/*
 * Abstract base for poll timing settings read from '+'-separated text, where the first part names
 * the type and picks the subclass that parses the rest; equality and hashing combine the shared
 * Type with data each subclass compares itself.
 */
using System;

namespace ObvaTo.Data {

	public abstract class PollDataTimeBase {

		public PollDataTimeTypeEnum Type { get; private set; }

		protected PollDataTimeBase(PollDataTimeTypeEnum type) {
			Type = type;
		}

		public static PollDataTimeBase Parse(string s) {
			string[] parts = s.Split('+');
			// Any type other than OnDepth goes to the interval parser, and an unknown name makes
			// Enum.Parse throw.
			if ((PollDataTimeTypeEnum)Enum.Parse(typeof(PollDataTimeTypeEnum), parts[0]) == PollDataTimeTypeEnum.OnDepth) {
				return PollDataTimeDepth.ParseInternal(parts);
			}
			return PollDataTimeInterval.ParseInternal(parts);
		}

		public abstract int GetHashCodeInternalData();

		public override int GetHashCode() {
			return Type.GetHashCode() ^ GetHashCodeInternalData();
		}

		protected abstract bool EqualsInternalData(PollDataTimeBase other);

		/// <summary>
		/// Two nulls are equal and one null is not. Type is checked first, so EqualsInternalData
		/// only runs on objects with the same Type value.
		/// </summary>
		private static bool EqualsInternal(PollDataTimeBase obj1, PollDataTimeBase obj2) {
			if (obj1 is null && obj2 is null)
				return true;
			else if (obj1 is not null && obj2 is not null) {
				if (obj1.Type != obj2.Type)
					return false;
				return obj1.EqualsInternalData(obj2);
			}
			return false;
		}

		public override bool Equals(object obj) {
			return EqualsInternal(this, obj as PollDataTimeBase);
		}

		public static bool operator ==(PollDataTimeBase left, PollDataTimeBase right) {
			return EqualsInternal(left, right);
		}

		public static bool operator !=(PollDataTimeBase left, PollDataTimeBase right) {
			return !EqualsInternal(left, right);
		}

	}

}
