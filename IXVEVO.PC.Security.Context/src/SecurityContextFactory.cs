/*
 * Implements the context factory as one shared instance, created when the type is initialized and
 * reached through Instance. Every ISecurityContext overload wraps its arguments in a new
 * DataOnlySecurityContext. Every LWSSOSecurityContext overload passes its config, and the token or
 * data if given, to a new LWSSOSecurityContext. Nothing is cached between calls, and each method
 * logs a debug message after construction.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.Security.LWSSO;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.Security.Context
{
	internal class SecurityContextFactory : ISecurityContextFactory
	{
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SecurityContextFactory));
		/// <summary>
		/// Built eagerly by the static initializer, so Instance never returns null, and all callers
		/// share this object, which has no per-instance fields.
		/// </summary>
		private static readonly SecurityContextFactory _instance = new SecurityContextFactory();

		public static SecurityContextFactory Instance
		{
			get
			{
				return _instance;
			}
		}

		public ISecurityContext CreateSecurityContext(string userName)
		{
			_logger.Debug("createSecurityContext(String) - start");

			ISecurityContext result = new DataOnlySecurityContext(userName);
			_logger.Debug("createSecurityContext(String) - end");

			return result;
		}

		public ISecurityContext CreateSecurityContext(string userName, string[] roles, string[] groups)
		{
			_logger.Debug("createSecurityContext(String, String[], String[]) - start");

			ISecurityContext result = new DataOnlySecurityContext(userName, roles, groups);
			_logger.Debug("createSecurityContext(String, String[], String[]) - end");

			return result;
		}

		public ISecurityContext CreateSecurityContext(string userName, string[] roles, string[] groups, Dictionary<string, string> attributes)
		{
			// Only the start message checks IsDebugEnabled; the end message goes to Debug
			// unconditionally, as in the other overloads.
			if (_logger.IsDebugEnabled())
			{
				_logger.Debug("createSecurityContext(String, String[], String[], Map<String,String>) - start");
			}

			ISecurityContext result = new DataOnlySecurityContext(userName, roles, groups, attributes);
			_logger.Debug("createSecurityContext(String, String[], String[], Map<String,String>) - end");

			return result;
		}

		/// <summary>
		/// The customer overloads forward the customer as its own constructor argument rather than
		/// through the attributes map.
		/// </summary>
		public ISecurityContext CreateSecurityContext(string userName, string customer)
		{
			_logger.Debug("createSecurityContext(String, String) - start");

			ISecurityContext result = new DataOnlySecurityContext(userName, customer);
			_logger.Debug("createSecurityContext(String, String) - end");

			return result;
		}

		public ISecurityContext CreateSecurityContext(string userName, string customer, string[] roles, string[] groups)
		{
			_logger.Debug("createSecurityContext(String, String, String[], String[]) - start");

			ISecurityContext result = new DataOnlySecurityContext(userName, customer, roles, groups);
			_logger.Debug("createSecurityContext(String, String, String[], String[]) - end");

			return result;
		}

		public ISecurityContext CreateSecurityContext(string userName, string customer, string[] roles, string[] groups, Dictionary<string, string> attributes)
		{
			_logger.Debug("createSecurityContext(String, String, String[], String[], Map<String,String>) - start");

			ISecurityContext result = new DataOnlySecurityContext(userName, customer, roles, groups, attributes);
			_logger.Debug("createSecurityContext(String, String, String[], String[], Map<String,String>) - end");

			return result;
		}

		/// <summary>
		/// Logs only an end message, with no start entry.
		/// </summary>
		public LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig)
		{
			var result = new LWSSOSecurityContext(contextConfig);
			_logger.Debug("createLWSSOSecurityContext(LWSSOContextConfig ) - end");

			return result;
		}

		/// <summary>
		/// The token string is handed on as is; this factory does no parsing or checking of its own
		/// on it.
		/// </summary>
		public LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig, string token)
		{
			_logger.Debug("createLWSSOSecurityContext(LWSSOContextConfig , String) - start");

			var result = new LWSSOSecurityContext(contextConfig, token);
			_logger.Debug("createLWSSOSecurityContext(LWSSOContextConfig , String) - end");

			return result;
		}

		/// <summary>
		/// Takes already built SecurityContextData instead of a token string and passes that same
		/// reference on.
		/// </summary>
		public LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig, SecurityContextData securityContextData)
		{
			var result = new LWSSOSecurityContext(contextConfig, securityContextData);
			_logger.Debug("createLWSSOSecurityContext(LWSSOContextConfig) - end");
			return result;
		}
	}
}
