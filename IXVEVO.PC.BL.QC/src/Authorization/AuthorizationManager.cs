/*
 * Answers permission questions for entities and named actions, and caches each answer in
 * ContextProvider so that repeated checks skip the remote lookup. Entity permissions come from
 * IMetadataBL and action permissions come from IActionPermissionCommandBL, and each kind is kept
 * in its own dictionary under a fixed key. Both caches share the recorded domain, project and user
 * name. Each cached lookup first calls TryCacheReset, which drops both caches and the recorded
 * identity together once any of the three differs from AppContext.Current. A RestCommonException
 * from a lookup reaches the caller, while other lookup failures are logged and read as denial.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.BL.Metadata;
using IXVEVO.PC.BL.QC.Commands;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Rest.Exceptions;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.QC.Authorization
{
  public class AuthorizationManager : IAuthorizationManager
  {
    private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthorizationManager));

    /// <summary>
    /// The token is stored alongside the caches but is not compared in TryCacheReset; only domain,
    /// project and user name decide whether a reset happens.
    /// </summary>
    private const string AUTH_TOKEN = "AUTHORIZATION_MANAGER_AUTHENTICATION_TOKEN";
    private const string PVG_CACHE = "PRIVILEGES_CACHE";
    private const string AXN_CACHE = "ACTIONS_CACHE";
    private const string AUTH_PROJECT = "AUTHORIZED_PROJECT_NAME";
    private const string AUTH_DOMAIN = "AUTHORIZED_DOMAIN_NAME";
    private const string AUTH_USERNAME = "AUTHORIZED_USERNAME";


    /// <summary>
    /// The first call in a context creates the cache holding this entity and records the identity
    /// it belongs to, and later calls add entities not yet seen. A lookup that throws is not stored
    /// and is retried next time, but a null returned by IMetadataBL is cached.
    /// </summary>
    private static Permissions GetPermissions(string entityName)
    {
      _logger.Entry("GetPermissions()");

      TryCacheReset();

      var metaDataBl = BLRegistry.Resolve<IMetadataBL>();
      Permissions result = null;
      try
      {
        IDictionary<string, Permissions> cache;
        if (!ContextProvider.Contains(PVG_CACHE))
        {
          result = metaDataBl.GetPermissions(entityName);
          cache = new Dictionary<string, Permissions> { { entityName, result } };
          ContextProvider.Set(PVG_CACHE, cache);
          ContextProvider.Set(AUTH_TOKEN, AppContext.Current.AuthenticationToken);
          ContextProvider.Set(AUTH_DOMAIN, AppContext.Current.Domain);
          ContextProvider.Set(AUTH_PROJECT, AppContext.Current.Project);
          ContextProvider.Set(AUTH_USERNAME, AppContext.Current.UserName);
        }
        else
        {
          cache = (IDictionary<string, Permissions>)ContextProvider.Get(PVG_CACHE);
          if (cache.ContainsKey(entityName))
          {
            result = cache[entityName];
          }
          else
          {
            result = metaDataBl.GetPermissions(entityName);
            cache.Add(entityName, result); 
          }

        }
      }
      catch (RestCommonException)
      {
        // Rethrown before the general handler is reached, so REST errors are not turned into a
        // null result.
        throw;
      }
      catch (Exception ex)
      {
        var message = string.Format(
          "Failed to get permissions from QC. Probably you don't have permission to entity '{0}'", entityName);
        // Other failures leave result null, which both IsActionAllowed and IsAuthorized treat as
        // denied.
        _logger.Warn(message, ex);
      }
      finally
      {
        _logger.Exit("GetPermissions()", result);
      }

      return result;
    }
    /// <summary>
    /// Returns false when the command fails with anything other than RestCommonException, and
    /// IsActionAllowed then caches that false like a real answer until the identity changes.
    /// </summary>
    private static bool GetActionPermission(string actionName)
    {
      var actionPermissionCommandBl = BLRegistry.Resolve<IActionPermissionCommandBL>();
      bool result = false;
      try
      {
        var actionAllowed = new ActionAllowed { ActionName = actionName, HasPermission = false };
        result = actionPermissionCommandBl.IsActionAllowed(actionAllowed);
      }
      catch (RestCommonException)
      {
        throw;
      }
      catch (Exception ex)
      {
        _logger.Error("Failed to get permissions from QC", ex);
      }
      finally
      {
        _logger.Exit("GetActionPermission()", result);
      }

      return result;
    }

    /// <summary>
    /// True only when every bit of lookingForFlag is set in value. For example, value CREATE|DELETE
    /// with flag CREATE gives true, and with CREATE|UPDATE gives false; a null argument gives
    /// false.
    /// </summary>
    protected static bool IsEnumFlagPresent(PermissionTypes? value, PermissionTypes? lookingForFlag)
    {
      if (value == null || lookingForFlag == null)
        return false;
      int intValue = (int)value;
      int intLookingForFlags = (int)lookingForFlag;
      return ((intValue & intLookingForFlags) == intLookingForFlags);
    }

    private static void TryCacheReset()
    {
      // Missing entries become empty strings, so before anything is cached the comparison with a
      // current domain of, say, "D" fails and the removals below run as no-ops.
      object cachedDomain = ContextProvider.Get(AUTH_DOMAIN) ?? string.Empty;
      object cachedProject = ContextProvider.Get(AUTH_PROJECT) ?? string.Empty;
      object cachedUserName = ContextProvider.Get(AUTH_USERNAME) ?? string.Empty;

      if (!cachedDomain.Equals(AppContext.Current.Domain) ||
          !cachedProject.Equals(AppContext.Current.Project) ||
          !cachedUserName.Equals(AppContext.Current.UserName))
      {
        // Both caches are cleared together, so permissions fetched for one domain, project or user
        // are not served after any of these changes.
        RemoveFromCache(PVG_CACHE);
        RemoveFromCache(AXN_CACHE);
        RemoveFromCache(AUTH_TOKEN);
        RemoveFromCache(AUTH_DOMAIN);
        RemoveFromCache(AUTH_PROJECT);
        RemoveFromCache(AUTH_USERNAME);
      }
    }

    private static void RemoveFromCache(string key)
    {
      // Checks Contains first so that a key that was never set is skipped.
      if (ContextProvider.Contains(key))
      {
        ContextProvider.Remove(key);
      }
    }

    public bool IsActionAllowed(string entityName, string actionName)
    {
      if (string.IsNullOrEmpty(entityName) || string.IsNullOrEmpty(actionName))
        return false;
      var permissions = GetPermissions(entityName);
      if (permissions == null)
        return false;
      // An action that the entity's permissions do not list counts as not allowed.
      if (!permissions.Actions.ContainsKey(actionName))
        return false;
      return permissions.Actions[actionName];
    }

    /// <summary>
    /// Every flag passed must be granted for the entity. e.g. when "D" grants Create and Delete but not Update:
    /// IsAuthorized("D", (PermissionTypes.CREATE | PermissionTypes.DELETE)) will return true 
    /// IsAuthorized("D", (PermissionTypes.CREATE | PermissionTypes.DELETE | PermissionTypes.UPDATE))  will return false 
    /// </summary>
    public bool IsAuthorized(string entityName, PermissionTypes? permissionFlags)
    {
      if (!permissionFlags.HasValue)
        return false;
      var permissions = GetPermissions(entityName);
      if (permissions == null)
        return false;
      bool result = true;
      // Tracks whether any of the three known flags was requested, so flags containing none of
      // CREATE, UPDATE or DELETE return false rather than the initial true.
      bool oneWasCheck = false;
      if (IsEnumFlagPresent(permissionFlags, PermissionTypes.CREATE))
      {
        result &= permissions.Create;
        oneWasCheck = true;
      }
      if (IsEnumFlagPresent(permissionFlags, PermissionTypes.UPDATE))
      {
        result &= permissions.Modify;
        oneWasCheck = true;
      }
      if (IsEnumFlagPresent(permissionFlags, PermissionTypes.DELETE))
      {
        result &= permissions.Delete;
        oneWasCheck = true;
      }

      if (oneWasCheck)
        return result;
      return false;
    }

    public bool IsActionAllowed(string actionName)
    {
      TryCacheReset();
      IDictionary<string, bool> cache;
      bool result;
      if (!ContextProvider.Contains(AXN_CACHE))
      {
        result = GetActionPermission(actionName);
        cache = new Dictionary<string, bool> { { actionName, result } };
        ContextProvider.Set(AXN_CACHE, cache);
        // Records the identity here as well, because the action cache may be created before the
        // privileges cache or after a reset.
        ContextProvider.Set(AUTH_TOKEN, AppContext.Current.AuthenticationToken);
        ContextProvider.Set(AUTH_DOMAIN, AppContext.Current.Domain);
        ContextProvider.Set(AUTH_PROJECT, AppContext.Current.Project);
        ContextProvider.Set(AUTH_USERNAME, AppContext.Current.UserName);
      }
      else
      {
        cache = (IDictionary<string, bool>)ContextProvider.Get(AXN_CACHE);
        if (cache.ContainsKey(actionName))
        {
          result = cache[actionName];
        }
        else
        {
          result = GetActionPermission(actionName);
          cache.Add(actionName, result);
         
        }
      }

      return result;
    }
  }
}
