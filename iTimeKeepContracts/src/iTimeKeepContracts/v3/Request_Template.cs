/*
 * Template request fields: type, name and code, all plain strings.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_Template
    {
        public string TemplateType { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
