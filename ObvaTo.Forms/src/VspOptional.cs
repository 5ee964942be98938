/*
 * Holds an optional value: present (even when the value is null) or absent. The default struct is
 * the absent case, which is what None returns, and only Some sets HasValue.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Необязательное значение: задано (Some, в т.ч. null) или не задано (None).
	/// </summary>
	public struct VspOptional<T> : IEquatable<VspOptional<T>>
	{
		private readonly T value;

		public bool HasValue { get; }

		internal VspOptional(T value)
		{
			this.value = value;
			HasValue = true;
		}

		public bool TryGetValue(out T value)
		{
			// When the value is absent, out gets default(T) and the method returns false.
			value = this.value;
			return HasValue;
		}

		public bool Equals(VspOptional<T> other)
		{
			return HasValue == other.HasValue && (!HasValue || EqualityComparer<T>.Default.Equals(value, other.value));
		}

		public override bool Equals(object obj)
		{
			return obj is VspOptional<T> other && Equals(other);
		}

		public override int GetHashCode()
		{
			// A present value is XOR-ed with 1, so Some(0) for int hashes to 1, while None hashes
			// to 0.
			return HasValue ? EqualityComparer<T>.Default.GetHashCode(value) ^ 1 : 0;
		}
	}

	public static class VspOptional
	{
		public static VspOptional<T> Some<T>(T value) => new VspOptional<T>(value);

		public static VspOptional<T> None<T>() => default(VspOptional<T>);
	}
}
