/*
 * Reply envelope: the error fields from ResponseErroroModel plus a typed Result and paging counts.
 */
using DradeVo.App.Models;

namespace DradeVo.App.Entities
{
    public class RootObject<T> : ResponseErroroModel
    {
        public T Result { get; set; }
        public int TotalPages { get; set; }
        public int TotalCount { get; set; }
    }
}
