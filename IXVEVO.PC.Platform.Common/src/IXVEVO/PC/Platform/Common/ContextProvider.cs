namespace IXVEVO.PC.Platform.Common
{
  using System.Runtime.Remoting.Messaging;
  using System.Web;

  /// <summary>
  /// Per-request storage under ASP.NET, falling back to the logical call context outside a web
  /// request. Get, Set and Remove all pick the store the same way, so they must stay in sync.
  /// </summary>
  public static class ContextProvider
  {
    public static T Get<T>(string name)
    {
      return (T)Get(name);
    }

    /// <summary>
    /// Contains method
    /// </summary>
    /// <param name="name">Key value to identified object</param>
    /// <returns>Return true if key is exist</returns>
    public static bool Contains(string name)
    {
      // A key stored with a null value counts as absent.
      return (Get(name) == null ? false : true);
    }

    /// <summary>
    /// Get object
    /// </summary>
    /// <param name="name">name of object</param>
    /// <returns>Return session if web environment, call self context</returns>
    public static object Get(string name)
    {
      HttpContext httpContext = HttpContext.Current;

      if (httpContext == null)
      {
        // LogicalGetData flows with the execution context into async continuations and new
        // threads.
        return CallContext.LogicalGetData(name);
      }
      else
      {
        // When session state is present, values live for the whole session instead of one request.
        if (httpContext.Session == null)
          return httpContext.Items[name];
        else
          return httpContext.Session[name];
      }
    }

    /// <summary>
    /// Set object
    /// </summary>
    /// <param name="name">key name</param>
    /// <param name="value">object</param>
    /// <returns></returns>
    public static void Set(string name, object value)
    {
      HttpContext httpContext = HttpContext.Current;

      if (httpContext == null)
      {
        CallContext.LogicalSetData(name, value);
      }
      else
      {
        if (httpContext.Session == null)
          httpContext.Items[name] = value;
        else
          httpContext.Session[name] = value;
      }
    }

    /// <summary>
    /// Remove object
    /// </summary>
    /// <param name="name">key name</param>
    /// <returns></returns>
    public static void Remove(string name)
    {
      HttpContext httpContext = HttpContext.Current;

      if (httpContext == null)
      {
        CallContext.FreeNamedDataSlot(name);
      }
      else
      {
        if (httpContext.Session == null)
          httpContext.Items.Remove(name);
        else
          httpContext.Session.Remove(name);
      }
    }
  }
}
