namespace IXVEVO.PC.BL.QC.Api
{
    using IXVEVO.PC.BL.Api;
    using IXVEVO.PC.Common.Exceptions;
    using IXVEVO.PC.Rest;

    /// <summary>
    /// Base implemenatation to handle 'command' commands and simple functionality.
    /// </summary>
    /// <typeparam name="TResource"></typeparam>
    public class CommandBL<TResource> : ICommandBL
        where TResource : class, IRestResource, new()
    {
        /// <summary>
        /// One proxy per instance, bound to the URI suffix given at construction; all calls share
        /// it.
        /// </summary>
        protected readonly IResourceProxy<TResource> _proxy;
        protected readonly string _type;
        
        /// <summary>
        /// Required for new entity creation via command. for example Test sets and so on.
        /// </summary>
        /// <param name="type">represents in the rest service a call to commend - (service/command)</param>
        public CommandBL(string type)
        {
            _type = type;

            // The type string becomes the REST path suffix for every request made through this
            // proxy.
            RestProxySettings proxySettings = new RestProxySettings {UriSuffix = type};

            _proxy = new ResourceProxy<TResource>(proxySettings);
        }

     
        /// <summary>
        /// extended business logic usage of entity service.
        /// </summary>
        /// <param name="command">a command supported by ALM restful service</param>
        /// <param name="input">a specific entity model to define the input of the command at ALM rest service</param>
        /// <param name="output">a specific entity model to read the output of the command at ALM rest service</param>
        public void Execute(string command, object input, object output)
        {
            // A null input or output is replaced by an empty generic resource, so the proxy always
            // gets a non-null body and sink.
            IRestResource inputResource = ValidateCommandParam(input);
            IRestResource outputResource = ValidateCommandParam(output);

            _proxy.ExecuteCommand(command, inputResource, outputResource);
        }

        /// <summary>
        /// extended business logic usage of entity service.
        /// </summary>
        /// <param name="command">a command supported by ALM restful service</param>
        /// <param name="input">a specific entity model to define the input of the command at ALM rest service</param>
        /// <param name="output">a specific entity model to read the output of the command at ALM rest service</param>
        /// <param name="id">specific entity id</param>
        public void Execute(string command,object input, object output, int id)
        {
            IRestResource inputResource = ValidateCommandParam(input);
            IRestResource outputResource = ValidateCommandParam(output);

            _proxy.ExecuteCommand(id, command, inputResource, outputResource);
        }

        public void ExecuteJsonCommand(string restSuffix, string body)
        {
            _proxy.ExecuteJsonCommand(restSuffix, body);
        }

        /// <summary>
        /// Any non-null argument that is not an IRestResource fails here with InvalidCastException.
        /// </summary>
        private IRestResource ValidateCommandParam(object input)
        {
            if (input == null)
            {
                return new IXVEVO.PC.Rest.Resource();
            }
            return (IRestResource)input;
        }
    }

    /// <summary>
    /// Command business logic working on generic rest resources.
    /// </summary>
    public class CommandBL : CommandBL<IXVEVO.PC.Rest.Resource>
    {
        /// <summary>
        /// </summary>
        /// <param name="type">represents in the rest service a call to commend - (service/command)</param>
        public CommandBL(string type) : base(type)
        {
        }
    }
}
