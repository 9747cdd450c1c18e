/*
 * Posts a request model to a full address and returns the deserialized answer.
 */
using System.Threading.Tasks;

namespace GarbeRo.Services.WebService
{
    public interface IRequestProvider
    {
        Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data);
    }
}
