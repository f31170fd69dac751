using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Castle.DynamicProxy;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.Rest.Exceptions;
using IXVEVO.PC.Rest.Serializers;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// The interceptor behind a REST command proxy. A call of an interface method is sent as the
    /// command its implementing method names with [RestCommandUri]: a POST to that path under the
    /// settings' base address, whose body is an &lt;Entity&gt; with one field per
    /// [RestCommandInput] parameter. The answer is returned as the method's result: the response
    /// text for a string, the response entity for a resource, the text converted for other types.
    /// </summary>
    public class RestCommandsGenerator : AuthenticatedProxy, IInterceptor
    {
        public RestCommandsGenerator(RestProxySettings settings) : base(settings)
        {
        }

        /// <summary>
        /// The class whose methods carry the command attributes; when null, the attributes are
        /// read from the interface methods themselves.
        /// </summary>
        public Type ImplementationType { get; set; }

        public void Intercept(IInvocation invocation)
        {
            MethodInfo method = GetImplementingMethod(invocation.Method);
            RestCommandUriAttribute commandUri = method.GetCustomAttributes(typeof(RestCommandUriAttribute), false)
                .Cast<RestCommandUriAttribute>().FirstOrDefault();
            if (commandUri == null)
            {
                throw new RestCommonException("The method {0} has no RestCommandUri attribute", method.Name);
            }

            Resource input = new Resource();
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                RestCommandInputAttribute inputName = parameters[i].GetCustomAttributes(typeof(RestCommandInputAttribute), false)
                    .Cast<RestCommandInputAttribute>().FirstOrDefault();
                if (inputName != null)
                {
                    input[inputName.Name] = ToText(invocation.Arguments[i]);
                }
            }

            HttpWebRequest request = CreateCommandRequest(new Uri(JoinUri(Settings.Uri.ToString(), commandUri.Uri)));
            string body = Serialize(input, Operation.Update);
            invocation.ReturnValue = ReadResult(method.ReturnType, ExecuteCommandRequest(request, body));
        }

        /// <summary>
        /// The request a command is sent with.
        /// </summary>
        protected virtual HttpWebRequest CreateCommandRequest(Uri uri)
        {
            return CreateRequest(uri, XML_CONTENT_TYPE, XML_CONTENT_TYPE);
        }

        private byte[] ExecuteCommandRequest(HttpWebRequest request, string body)
        {
            using (HttpWebResponse response = ExecuteRequest(HTTP_POST, body, request))
            using (MemoryStream content = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(content);
                return content.ToArray();
            }
        }

        private MethodInfo GetImplementingMethod(MethodInfo interfaceMethod)
        {
            if (ImplementationType == null || !interfaceMethod.DeclaringType.IsInterface)
            {
                return interfaceMethod;
            }

            InterfaceMapping map = ImplementationType.GetInterfaceMap(interfaceMethod.DeclaringType);
            int index = Array.IndexOf(map.InterfaceMethods, interfaceMethod);
            return index >= 0 ? map.TargetMethods[index] : interfaceMethod;
        }

        private static string ToText(object value)
        {
            if (value == null)
            {
                return null;
            }
            Enum enumValue = value as Enum;
            if (enumValue != null)
            {
                return enumValue.GetDescription();
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object ReadResult(Type returnType, byte[] content)
        {
            if (returnType == typeof(void))
            {
                return null;
            }

            if (typeof(IRestResource).IsAssignableFrom(returnType))
            {
                if (content.Length == 0)
                {
                    return null;
                }
                IRestResource resource = (IRestResource)Activator.CreateInstance(returnType);
                using (MemoryStream stream = new MemoryStream(content))
                {
                    resource.UpdateEntity(ReadEntity(stream));
                }
                return resource;
            }

            string text = Encoding.UTF8.GetString(content);
            if (returnType == typeof(string))
            {
                return text;
            }

            Type realType = Nullable.GetUnderlyingType(returnType) ?? returnType;
            if (text.Length == 0)
            {
                return returnType.IsValueType && realType == returnType ? Activator.CreateInstance(returnType) : null;
            }
            if (realType.IsEnum)
            {
                return EnumHelper.GetEnumByDescription(realType, text);
            }
            return Convert.ChangeType(text, realType, CultureInfo.InvariantCulture);
        }
    }
}
