/*
 * Holds an immutable pair of a database id and an equipment type code. Instances are created only
 * through FromDb, because the constructor is private. Equality, hashing and ordering all use both
 * Id and Code, so two instances built from the same row compare equal and can serve as dictionary
 * keys.
 */
using System;

namespace ObvaTo.Data
{
	public class EquipTypeDef : IComparable
	{
		public int Id { get; private set; }
		public EquipTypeCodeEnum Code { get; private set; }


		EquipTypeDef(int id, EquipTypeCodeEnum code)
		{
			Id = id;
			Code = code;
		}


		public override int GetHashCode()
		{
			// XOR of Id and the enum's integer value. For example, Id 3 and Code 1 give 2, and
			// equal objects always share this value.
			return Id ^ (int)Code;
		}

		public override string ToString()
		{
			return Id + " - " + Code;
		}

		public override bool Equals(object obj)
		{
			return EqualsInternal(this, obj as EquipTypeDef);
		}

		public static bool operator ==(EquipTypeDef left, EquipTypeDef right)
		{
			return EqualsInternal(left, right);
		}

		public static bool operator !=(EquipTypeDef left, EquipTypeDef right)
		{
			return !EqualsInternal(left, right);
		}


		static bool EqualsInternal(EquipTypeDef obj1, EquipTypeDef obj2)
		{
			// Two nulls count as equal, so comparing against null with == works when either side
			// is null.
			if (obj1 is null && obj2 is null)
			{
				return true;
			}

			if (obj1 is null || obj2 is null)
			{
				return false;
			}

			return obj1.Id == obj2.Id && obj1.Code == obj2.Code;
		}


		public int CompareTo(object obj)
		{
			// Null, or any object whose exact runtime type differs, returns -1, which places this
			// instance first.
			if (obj is null || obj.GetType() != GetType())
			{
				return -1;
			}

			var other = (EquipTypeDef)obj;

			// Orders by Id first and uses Code only to break ties.
			int result = Id.CompareTo(other.Id);
			if (result == 0)
			{
				result = Code.CompareTo(other.Code);
			}

			return result;
		}


		public static EquipTypeDef FromDb(SpDef.DbEquipType dbEquipType)
		{
			return new EquipTypeDef(dbEquipType.Id, (EquipTypeCodeEnum)dbEquipType.Code);
		}
	}
}
