/*
 * Holds a user's name, roles, groups and attributes, and converts them to and from one flat token
 * string. The protected internal constructors either take the values directly or parse a token.
 * GetToken, which ToString also returns, writes the same format back out. The NO_COOKIE marker is
 * kept as a separate state: the constructor accepts it without a user name, and GetToken returns
 * it unchanged.
 */
using IXVEVO.LT.Logger;
using System;
using System.Collections.Generic;
using System.Text;

namespace IXVEVO.PC.Security.Context
{
	[Serializable]
	public class SecurityContextData
	{
		/// <summary>
		/// These keys and delimiters define the token format, for example
		/// "usr=bob&amp;rls=a;b&amp;grp=g&amp;atr=k#v", which GetToken writes and the string
		/// constructor reads.
		/// </summary>
		protected internal const char ATTRIBUTE_DELIMITER = '#';
		protected internal const string ATTRIBUTES = "atr";
		public const string CUSTOMER = "CUSTOMER";
		protected internal const string DELIMITER = "=";
		public const string EMPTY_TOKEN = "sdt=NO_COOKIE";
		protected internal const string GROUPS = "grp";
		protected internal const string LWSSO_COOKIE_NOT_EXIST = "NO_COOKIE";
		protected internal const string ROLES = "rls";
		protected internal const string SECURITY_CONTEXT_DATA_TOKEN = "sdt";
		protected internal const char STRING_DELIMITER = ';';
		protected internal const char TOKEN_DELIMITER = '&';
		protected internal const string USER_NAME = "usr";
		private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(SecurityContextData));
		private readonly string[] _groups;
		private readonly string[] _roles;
		private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
		/// <summary>
		/// False only after the string constructor gets the NO_COOKIE marker; GetToken then returns
		/// that marker instead of building a token.
		/// </summary>
		private readonly bool _tokenExist = true;
		private string _userName;

		protected internal SecurityContextData(string userName, string[] roles, string[] groups, Dictionary<string, string> attributes)
			: this(userName, roles, groups)
		{
			// Replaces the default empty dictionary with the caller's own reference, so later
			// AddAttribute calls also change the caller's dictionary. If the caller passes null,
			// GetToken leaves the attribute section out.
			_attributes = attributes;
		}

		protected internal SecurityContextData(string userName, string[] roles, string[] groups)
			: this()
		{
			UserName = userName;
			_roles = roles;
			_groups = groups;
		}

		protected internal SecurityContextData(string wholeToken)
		{
			_logger.Debug("SecurityContextData(string) - start. Token is [" + wholeToken + "].");
			if (LWSSO_COOKIE_NOT_EXIST.Equals(wholeToken))
			{
				_tokenExist = false;
			}
			else
			{
				if (wholeToken != null)
				{
					// Each '&'-separated part is matched by its key prefix, and its value is taken
					// after the key and '='. Unknown parts are ignored, and a repeated key
					// overwrites the earlier value. Example: "usr=bob&rls=a;b" gives user "bob"
					// and roles ["a","b"].
					foreach (var propertyToken in wholeToken.Split(TOKEN_DELIMITER))
					{
						if (propertyToken.StartsWith(USER_NAME))
						{
							_userName = propertyToken.Substring(USER_NAME.Length + DELIMITER.Length);
						}
						else if (propertyToken.StartsWith(ROLES))
						{
							var rolesString = propertyToken.Substring(ROLES.Length + DELIMITER.Length);
							_roles = GetArrayFromToken(rolesString);
						}
						else if (propertyToken.StartsWith(GROUPS))
						{
							var groupsString = propertyToken.Substring(GROUPS.Length + DELIMITER.Length);
							_groups = GetArrayFromToken(groupsString);
						}
						else if (propertyToken.StartsWith(ATTRIBUTES))
						{
							var attrString = propertyToken.Substring(ATTRIBUTES.Length + DELIMITER.Length);
							_attributes = GetAttributesFromToken(attrString);
						}

					}
				}
				// A null token, or one with no non-empty usr part, throws here, so every parsed
				// instance that is not NO_COOKIE has a user name.
				if (string.IsNullOrEmpty(_userName))
				{
					throw new SecurityContextDataCreationException("User name is empty. token is [" + wholeToken + "].");
				}
				_tokenExist = true;
			}
			_logger.Debug("SecurityContextData(string) - end");
		}

		protected internal SecurityContextData()
		{
			_tokenExist = true;
		}

		public string UserName
		{
			get
			{
				return _userName;
			}
			set { _userName = value; }
		}

		public void AddAttribute(string name, string value)
		{
			// The indexer overwrites an existing name instead of throwing.
			_attributes[name] = value;
		}

		public override string ToString()
		{
			return GetToken();
		}

		private string[] GetArrayFromToken(string listString)
		{
			// Empty segments are kept: "a;;b" gives ["a","","b"].
			var tokensArray = listString.Split(STRING_DELIMITER);
			var array = new string[tokensArray.Length];
			for (var i = 0; i < tokensArray.Length; ++i)
			{
				array[i] = tokensArray[i];
			}
			return array;
		}

		/// <summary>
		/// Writes entries in the dictionary's enumeration order as name#value joined by ';'.
		/// GetToken calls this only when the dictionary has entries, so the final trim always
		/// removes a real delimiter.
		/// </summary>
		private string GetAttributes4Token(Dictionary<string, string> attributes)
		{
			string result = null;
			if (attributes != null)
			{
				var attr4Token = new StringBuilder();
				foreach (var name in attributes.Keys)
				{
					var value = attributes[name];
					attr4Token.Append(name);
					attr4Token.Append(ATTRIBUTE_DELIMITER);
					attr4Token.Append(value);
					attr4Token.Append(STRING_DELIMITER);
				}
				//remove last semi column's length
				result = attr4Token.ToString().Substring(0, attr4Token.Length - 1);
			}
			return result;
		}

		private Dictionary<string, string> GetAttributesFromToken(string attrString)
		{
			var attributes = new Dictionary<string, string>();
			foreach (var splitToken in attrString.Split(STRING_DELIMITER))
			{
				var attrTokensArray = splitToken.Split(ATTRIBUTE_DELIMITER);
				// The first two '#' pieces become the name and the value; a name that appears
				// twice in the token makes Dictionary.Add throw.
				attributes.Add(attrTokensArray[0], attrTokensArray[1]);
			}

			return attributes;
		}

		/// <summary>
		/// Drops null entries and joins the rest with ';'; ["a", null, "b"] gives "a;b". Returns
		/// null when the array is null, empty or all null, which makes GetToken omit that section.
		/// </summary>
		private string GetPublicString4Token(string[] propertyList)
		{
			string result = null;
			if (propertyList != null)
			{
				var tmpResult = new List<string>();
				for (int i = 0; i < propertyList.Length; i++)
				{
					if (propertyList[i] != null)
					{
						tmpResult.Add(propertyList[i]);
					}
				}
				if (tmpResult.Count > 0)
				{
					var cookieBuf = new StringBuilder();
					foreach (var prop in tmpResult)
					{
						cookieBuf.Append(prop);
						cookieBuf.Append(STRING_DELIMITER);
					}
					result = cookieBuf.Remove(cookieBuf.Length - 1, 1).ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Inverse of the string constructor. Example: user "bob", roles ["a","b"], null groups and
		/// attribute k=v give "usr=bob&amp;rls=a;b&amp;atr=k#v". With an empty user name nothing is
		/// appended, so the result is null.
		/// </summary>
		protected internal string GetToken()
		{
			string result = null;
			if (_tokenExist)
			{
				var result4Security = new StringBuilder();
				if (!string.IsNullOrEmpty(UserName))
				{
					result4Security.Append(USER_NAME);
					result4Security.Append(DELIMITER);
					result4Security.Append(UserName);
					var result4Roles = GetPublicString4Token(_roles);
					if (result4Roles != null)
					{
						result4Security.Append(TOKEN_DELIMITER);
						result4Security.Append(ROLES);
						result4Security.Append(DELIMITER);
						result4Security.Append(result4Roles);
					}
					var result4Groups = GetPublicString4Token(_groups);
					if (result4Groups != null)
					{
						result4Security.Append(TOKEN_DELIMITER);
						result4Security.Append(GROUPS);
						result4Security.Append(DELIMITER);
						result4Security.Append(result4Groups);
					}
					if (_attributes != null && _attributes.Count > 0)
					{
						var result4Attributes = GetAttributes4Token(_attributes);
						result4Security.Append(TOKEN_DELIMITER);
						result4Security.Append(ATTRIBUTES);
						result4Security.Append(DELIMITER);
						result4Security.Append(result4Attributes);
					}
				}
				else
				{
					_logger.Debug("Can not create token. User name is empty");
				}

				if (result4Security.Length > 0)
				{
					result = result4Security.ToString();
				}
			}
			else
			{
				result = LWSSO_COOKIE_NOT_EXIST;
			}

			return result;
		}

		protected internal bool IsEmpty()
		{
			return string.IsNullOrEmpty(_userName);
		}
	}
}
