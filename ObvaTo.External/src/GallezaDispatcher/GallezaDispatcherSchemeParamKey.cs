/*
 * A value key made of a common-field id plus an optional measure-channel id and number, compared
 * on all three values so it can index dictionaries and sets. The properties are set only in the
 * constructor, so a key's hash stays fixed while it is stored. Equals and the == and != operators
 * all go through EqualsInternal.
 */
using ObvaTo.Data;

namespace ObvaTo.External.GallezaDispatcher {
	internal class GallezaDispatcherSchemeParamKey {

		internal int CommonFieldId { get; private set; }
		internal int? MeasureChannelId { get; private set; }
		internal int? MeasureChannelNumber { get; private set; }

		internal GallezaDispatcherSchemeParamKey(int commonFieldId, int? measureChannelId, int? measureChannelNumber) {
			CommonFieldId = commonFieldId;
			MeasureChannelId = measureChannelId;
			MeasureChannelNumber = measureChannelNumber;
		}

		#region Equals and GetHashCode() implementation
		/// <summary>
		/// XORs the field id's hash with both channel values, with null counting as 0; e.g. (5, 2,
		/// 2) gives 5 ^ 2 ^ 2 = 5, the same as (5, null, null), and Equals then tells them apart.
		/// </summary>
		public override int GetHashCode() {
			return this.CommonFieldId.GetHashCode() ^ (this.MeasureChannelId ?? 0) ^ (this.MeasureChannelNumber ?? 0);
		}
		public override bool Equals(object obj) {
			// Check non-null before GetType() check
			if (obj == null || (obj.GetType() != typeof (GallezaDispatcherSchemeParamKey))) {
				return false;
			}
			return EqualsInternal(this, (GallezaDispatcherSchemeParamKey) obj);
		}
		private static bool EqualsInternal(GallezaDispatcherSchemeParamKey left, GallezaDispatcherSchemeParamKey right) {
			if ((object) left == null && (object) right == null) {
				return true;
			}
			if ((object) left != null && (object) right != null) {
				return (left.CommonFieldId == right.CommonFieldId) 
					&& left.MeasureChannelId == right.MeasureChannelId
					&& left.MeasureChannelNumber == right.MeasureChannelNumber;
			}
			return false;
		}
		public static bool operator ==(GallezaDispatcherSchemeParamKey left, GallezaDispatcherSchemeParamKey right) {
			return EqualsInternal(left, right);
		}
		public static bool operator !=(GallezaDispatcherSchemeParamKey left, GallezaDispatcherSchemeParamKey right) {
			return !EqualsInternal(left, right);
		}
		#endregion
	}
}
