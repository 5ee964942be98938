/*
 * Gathers the parts of one multi-part package, as message rows, into an array indexed by part
 * number. The constructor takes the package id, content type, time and part count from the first
 * message and puts that message in its slot; later parts come in through TryAddPart.
 */
using System;
using ObvaTo.Data.SpData;

namespace ObvaTo.Services.DataService
{
	/// <summary>
	/// Информация о пакете составленном из сообщений.
	/// </summary>
	public class LoRaPackageInfo
	{
		/// <summary>
		/// Идентификатор пакета.
		/// </summary>
		public int PackageId { get; private set; }

		/// <summary>
		/// Тип содержимого пакета.
		/// </summary>
		public int ContentType { get; private set; }

		/// <summary>
		/// Время создания пакета по UTC.
		/// </summary>
		public DateTime TimeUtc { get; private set; }

		/// <summary>
		/// Части пакета.
		/// </summary>
		public DbTable_LoRa_MessageBase[] Parts { get; private set; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="message">Сообщение для начала создания частей.</param>
		public LoRaPackageInfo(DbTable_LoRa_MessageBase message)
		{
			if(message == null) throw new ArgumentNullException("message");
			// PartCount must be from 1 to 255, and PartNumber counts from zero below it: with
			// PartCount 3 the valid numbers are 0, 1 and 2.
			if(message.PartCount < 1 || 255 < message.PartCount) throw new ArgumentOutOfRangeException("message");
			if(message.PartNumber >= message.PartCount) throw new ArgumentOutOfRangeException("PartNumber");

			PackageId = message.PackageId;
			ContentType = message.ContentType;
			TimeUtc = message.Key.TimeUtc;
			Parts = new DbTable_LoRa_MessageBase[message.PartCount];
			Parts[message.PartNumber] = message;
		}

		/// <summary>
		/// Добавим часть пакета.
		/// </summary>
		/// <returns>true - добавилось / false - уже было</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">Номер части из части пакета не помещается в пакет.</exception>
		public bool TryAddPart(DbTable_LoRa_MessageBase message)
		{
			if(message == null) throw new ArgumentNullException("message");
			if(message.PartNumber < 0 || Parts.Length <= message.PartNumber) throw new ArgumentOutOfRangeException("message");

			// A part whose PartCount differs from the array length belongs to a package of another
			// size, so it throws instead of being placed.
			if(Parts == null || Parts.Length == 0 || Parts.Length != message.PartCount) throw new InvalidOperationException();
			if(message.PartNumber >= Parts.Length) throw new ArgumentOutOfRangeException("PartNumber");
			// A slot that is already filled keeps its first message, and the duplicate gets false.
			// For a 3-part package, adding parts 0, 2 and 2 returns true, true and false.
			if(Parts[message.PartNumber] != null) return false;
			Parts[message.PartNumber] = message;
			return true;
		}
	}
}
