/*
 * Reads, saves and deletes DbCustomProperty records. Each method opens its own unit of work inside
 * Task.Run, so the database work runs on the thread pool and the unit of work is disposed before
 * the method returns.
 */
using System.Threading.Tasks;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.CustomProps
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	using DevExpress.Xpo;

	using ObvaTo.Data;

	using static ObvaTo.Data.VspDataHelper;

	internal class CustomPropsService : BaseService
	{
		public CustomPropsService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
		{
		}

		public async Task<IEnumerable<object>> CustomProps()
		{

			var c = await Task.Run(() =>
			{
				using var uow = this.VspClient.CreateUnitOfWork();
				// ToArray loads all rows while the unit of work is open; the projection to
				// anonymous objects then runs lazily over that array when the caller enumerates.
				return uow.Query<ObvaTo.Data.SpDef.DbCustomProperty>().ToArray().Select(r => new
				{
					r.Id,
					r.Code,
					r.Name,
					r.DataType,
					r.ObjectTypes,
					r.DisplayIn
				});
			});
			return c;
		}

		public async Task<object> CustomProp(int id)
		{
			var c = await Task.Run(() =>
			{
				// An unknown id yields this empty object rather than null.
				var c = new Object();
				using var uow = this.VspClient.CreateUnitOfWork();
				var item = uow.Query<ObvaTo.Data.SpDef.DbCustomProperty>().FirstOrDefault(r => r.Id == id);
				if (item != null)
				{
					c = new
					{
						item.Id,
						item.Code,
						item.Name,
						item.DataType,
						item.ObjectTypes,
						item.DisplayIn
					};
				}
				return c;
			});
			return c;
		}

		public async Task Save(ObvaTo.Services.WebService.Models.CustomProp.CustomProps props)
		{
			await Task.Run(() =>
			{
				using var uow = this.VspClient.CreateUnitOfWork();
				ObvaTo.Data.SpDef.DbCustomProperty prop = null;

				// Works as an upsert: a missing Id creates a record, and an Id with no match also
				// falls through to a new record below.
				if (!props.Id.HasValue)
				{
					prop = new ObvaTo.Data.SpDef.DbCustomProperty(uow);
				}
				else
				{
					prop = uow.Query<ObvaTo.Data.SpDef.DbCustomProperty>().FirstOrDefault(r => r.Id == props.Id);
				}
				
				if (prop == null)
				{
					prop = new ObvaTo.Data.SpDef.DbCustomProperty(uow);
				}

				prop.Name        = props.Name;
				prop.Code        = props.Code;
				// The enum values are stored as their integer codes.
				prop.DataType    = (int) props.DataType;
				prop.ObjectTypes = (int) props.ObjectType;
				prop.DisplayIn   = (int) props.DisplayIn;

				uow.CommitChanges();
			});
		}

		public async Task Delete(int[] ids)
		{
			await Task.Run(() =>
			{
				using var uow = this.VspClient.CreateUnitOfWork();
				var       i   = uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbCustomProperty, ids, true)
				                     .Cast<ObvaTo.Data.SpDef.DbCustomProperty>();
				// Deletion is handed to the client, and no CommitChanges is called on this unit of
				// work.
				this.VspClient.DeleteObjectsFromDb(this.VspClient.GetObjectsToDelete(i));
			});
		}
	}
}
