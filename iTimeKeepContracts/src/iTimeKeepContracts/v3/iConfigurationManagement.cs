/*
 * Configuration property contract built on iTimeKeepAPI. Reads take a list of property names and
 * return PropertyInfo lists, writes take and return PropertyUpdateInfo lists, and one call takes a
 * single name and returns a PropertyInfo list for its hierarchy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeepContracts.v3
{
    public interface iConfigurationManagement : iTimeKeepAPI
    {
        Task<ServiceResponse<List<PropertyInfo>>> GetPropertyValues(ServiceRequest<List<string>> propertyNames);
        Task<ServiceResponse<List<PropertyUpdateInfo>>> SetPropertyValues(ServiceRequest<List<PropertyUpdateInfo>> propertyValues);

        Task<ServiceResponse<List<PropertyInfo>>> GetPropertyHierarchy(ServiceRequest<string> propertyName);
    }
}
