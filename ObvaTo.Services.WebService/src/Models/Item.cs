/*
 * Generic item with an integer id, a value of type T, and a parent item that can link items into a
 * chain.
 */
using ObvaTo.Data;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class Item<T>
    {
        public int Id { get; set; }
        public T Type { get; set; }
        public Item<T> Parent { get; set; }
    }
}
