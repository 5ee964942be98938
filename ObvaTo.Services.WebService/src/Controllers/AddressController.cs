/*
 * Address endpoints for listing, viewing, editing and deleting addresses. Each action builds a new
 * AddressService from the base controller's Client and StatusInfo and delegates to it; reads wrap
 * the result with GetContent. Access is checked per action by Authorize and a UserRight attribute
 * for view, edit or remove, and both saves also pass through the Address filter.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Data;
using ObvaTo.Data.Address;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Address;
using Address = ObvaTo.Services.WebService.Models.Address.Address;

namespace ObvaTo.Services.WebService.Controllers
{
    /// <summary>
    /// Контроллер для работы с адресами.
    /// </summary>
    [System.Reflection.Obfuscation]
    public class AddressController : Base.BaseItemController
    {
        /// <summary>
        /// Passes the hub context and connection map on to the base controller, which exposes
        /// Client and StatusInfo to the actions.
        /// </summary>
        public AddressController(IHubContext<ServiceHub> hubContext, MapConnections connections) 
            : base(hubContext, connections)
        {
            
        }


        /// <summary>
        /// Список точек.
        /// </summary>
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrView)]
        public async Task<ContentResult> Points(int id)
        {
            // Points belonging to the address with the given id.
            var result = await new AddressService(Client, StatusInfo).Points(id);
            return GetContent(result);
        }

        /// <summary>
        /// Отображение параметров адреса.
        /// </summary>
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrView)]
        public async Task<ContentResult> Address(int id)
        {
            // Loads the parameters of one address through the service's Edit call, for display.
            var result = await new AddressService(Client, StatusInfo).Edit(id);
            return GetContent(result);
        }


        /// <summary>
        /// Редактирование данных об адресе.
        /// </summary>
        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrEdit)]
        [Filters.Address.Address]
        public async Task Address([FromBody]Models.Address.Address address)
        {
            // Saves the posted address as sent; the edit right and the Address filter apply before
            // this runs.
            await new AddressService(Client, StatusInfo).Save(address);
        }

        /// <summary>
        /// Редактирование адреса дома.
        /// </summary>
        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrEdit)]
        [Filters.Address.Address]
        public async Task House([FromBody]Models.Address.House address)
        {
            // A house is saved as an ordinary Address. Id, parent AddressId, Type and Hidden are
            // copied, and Name is the ToString of an AddressHouse built from number, building,
            // construction, letter and note, so these parts are stored only inside the name.
            await new AddressService(Client, StatusInfo).Save(new Address
            {
                Id = address.Id,  AddressId = address.AddressId,  Type = address.Type,  Hidden = address.Hidden,
                Name = new AddressHouse(address.Number, address.Building, address.Construction, address.Letter, address.Note).ToString()
            });
        }


        /// <summary>
        /// Удаление адреса.
        /// </summary>
        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrRemove)]
        public async Task Delete(int id)
        {
            // Needs the separate remove right, not the edit right.
            await new AddressService(Client, StatusInfo).Delete(id);
        }

        /// <summary>
        /// Список адресов.
        /// </summary>
        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.AddrView)]
        public async Task<ContentResult> Addresses(int id)
        {
            // The service call takes no arguments and returns the whole address list.
            var result = await new AddressService(Client, StatusInfo).Addresses();
            return GetContent(result);
        }
    }
}
