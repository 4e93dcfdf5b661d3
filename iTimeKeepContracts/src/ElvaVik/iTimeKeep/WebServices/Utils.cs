/*
 * Builds the request and response envelopes for service calls, pairing a payload with a
 * ServiceCallContext or with a GenericError status. New responses start with an OK status: a
 * GenericError whose ErrorCode is "OK" and whose label and description are empty. IsError treats
 * any other code as failure. SetServiceCallStatus replaces the status on an existing response and
 * returns that same object.
 */
using iTimeKeepContracts.v3;

namespace ElvaVik.iTimeKeep.WebServices
{
    public class Utils
    {
        public static ServiceRequest<T> InitializeServiceRequest<T> (ServiceCallContext context) where T : new()
        {
            return new ServiceRequest<T> ()
                {
                    Request = new T (),
                    CallContext=context
                };
        }

        public static ServiceRequest<T> InitializeServiceRequest<T> (ServiceCallContext context, T request)
        {
            return new ServiceRequest<T> ()
            {
                Request = request,
                CallContext = context
            };
        }

        public static ServiceRequest<string> InitializeServiceRequest (ServiceCallContext context, string content="")
        {
            return new ServiceRequest<string> ()
                {
                    Request = content,
                    CallContext=context
                };
        }

        public static ServiceResponse<T> InitializeServiceResponse<T>() where  T : new()
        {
            return new ServiceResponse<T> ()
                {
                    Response = new T (),
                    Status = CreateOKResponse()
                };
        }

        /// <summary>
        /// When initialStatus is omitted or null, an OK status is used instead, so the new response
        /// never starts with a null Status.
        /// </summary>
        public static ServiceResponse<T> InitializeServiceResponse<T> (T initialValue, GenericError initialStatus = null)
        {
            if (initialStatus == null)
                initialStatus = CreateOKResponse ();

            return new ServiceResponse<T> ()
                {
                    Response = initialValue,
                    Status=initialStatus
                };
        }


        /// <summary>
        /// Changes the response that is passed in rather than a copy; the return value is that same
        /// instance, so calls can be chained.
        /// </summary>
        public static ServiceResponse<T> SetServiceCallStatus<T>(ServiceResponse<T> response, GenericError status)
        {
            response.Status = status;

            return response;
        }

        public static GenericError CreateError(string ErrorCode, string ErrorLabel, string ErrorDescription)
        {
            return new GenericError ()
                {
                    ErrorCode = ErrorCode,
                    ErrorLabel = ErrorLabel,
                    ErrorDescription = ErrorDescription
                };
        }

        public static GenericError CreateOKResponse()
        {
            return Utils.CreateError ("OK", "", "");
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so a code of "ok" counts as an error, and a
        /// null theResult throws NullReferenceException.
        /// </summary>
        public static bool IsError (GenericError theResult)
        {
            if (theResult.ErrorCode == "OK")
                return false;

            return true;
        }
    }
}
