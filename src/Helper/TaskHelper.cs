/*
 * Runs a task while raising optional callbacks: build with Create, set any of WhenStarting,
 * WhenError and WhenFinished, then call TryWithErrorHandlingAsync. The starting callback fires
 * before the task is awaited, the error callback on any exception and the finished callback in
 * every case. Failures come back as an error result instead of a thrown exception.
 */
using OperationResult;
using System;
using System.Threading.Tasks;
using GarbeRo.Execptions;


namespace GarbeRo.Helper
{
    public class TaskHelper
    {
        private Action whenStarting;

        private Action whenFinished;

        private Action whenError;

        private TaskHelper()
        {
        }

        public static TaskHelper Create()
        {
            return new TaskHelper();
        }

        public TaskHelper WhenStarting(Action action)
        {
            this.whenStarting = action;
            return this;
        }

        public TaskHelper WhenError(Action action)
        {
            this.whenError = action;
            return this;
        }

        public TaskHelper WhenFinished(Action action)
        {
            this.whenFinished = action;
            return this;
        }

        public async Task<Status> TryWithErrorHandlingAsync(Task task)
        {
            // A plain Task is wrapped into a Task of object so the generic path handles it, then
            // its result is reduced to an ok or error status.
            if (await this.TryWithErrorHandlingAsync(WrapTaskAsync(task)))
            {
                return Helpers.Ok();
            }

            return Helpers.Error();
        }

        public async Task<Result<T>> TryWithErrorHandlingAsync<T>(Task<T> task)
        {
            // This call is outside the try, so an exception from this callback propagates and the
            // finished callback is not run.
            this.whenStarting?.Invoke();
            try
            {
                // ConfigureAwait(false) lets the callbacks that follow run off the original
                // context, such as the UI thread.
                return Helpers.Ok(await task.ConfigureAwait(false));
            }
            catch (ServiceAuthenticationException)
            {
                this.whenError?.Invoke();
            }
            catch (TaskCanceledException)
            {
                this.whenError?.Invoke();
            }
            catch (HttpRequestExceptionEx)
            {
                this.whenError?.Invoke();
            }
            catch (Exception)
            {
                this.whenError?.Invoke();
            }
            finally
            {
                this.whenFinished?.Invoke();
            }

            return Helpers.Error();
        }

        private static async Task<object> WrapTaskAsync(Task innerTask)
        {
            await innerTask;
            return new object();
        }
    }
}
