using System;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The REST command a proxied method stands for: its path relative to the command proxy's
    /// base address (a leading "/" is optional; "" means the base address itself).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public class RestCommandUriAttribute : Attribute
    {
        public RestCommandUriAttribute(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    /// <summary>
    /// The name under which a parameter of a REST command method is sent as a field of the
    /// command's input entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false, AllowMultiple = false)]
    public class RestCommandInputAttribute : Attribute
    {
        public RestCommandInputAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
