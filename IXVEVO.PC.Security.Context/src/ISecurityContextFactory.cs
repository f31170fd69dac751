/*
 * Defines the contract for building security contexts, implemented by the internal singleton
 * SecurityContextFactory. One overload family builds LWSSOSecurityContext from a config alone,
 * from a config plus a raw token string, or from a config plus existing SecurityContextData. The
 * other builds ISecurityContext from a user name, with an optional customer, role and group
 * arrays, and an attribute map.
 */
using IXVEVO.PC.Security.LWSSO;
using System.Collections.Generic;

namespace IXVEVO.PC.Security.Context
{
	public interface ISecurityContextFactory
    {
		LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig);

		LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig, string token);

		LWSSOSecurityContext CreateLWSSOSecurityContext(LWSSOContextConfig contextConfig, SecurityContextData securityContextData);

		ISecurityContext CreateSecurityContext(string userName);

		ISecurityContext CreateSecurityContext(string userName, string customer);

		ISecurityContext CreateSecurityContext(string userName, string[] roles, string[] groups);

		ISecurityContext CreateSecurityContext(string userName, string customer, string[] roles, string[] groups);

		ISecurityContext CreateSecurityContext(string userName, string[] roles, string[] groups, Dictionary<string, string> attributes);

		ISecurityContext CreateSecurityContext(string userName, string customer, string[] roles, string[] groups, Dictionary<string, string> attributes);
    }
}
