/*
 * Error flag and description that RootObject<T> inherits and ModelBase fills on failure.
 */
namespace DradeVo.App.Models
{
    public class ResponseErroroModel
    {
        public bool Error { get; set; }
        public string ErrorDescription { get; set; }
    }
}
