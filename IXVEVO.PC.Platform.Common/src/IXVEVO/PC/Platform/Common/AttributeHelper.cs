namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.Reflection;

  /// <summary>
  /// Typed wrappers over ICustomAttributeProvider. The overloads without an inherit argument do not
  /// search base members.
  /// </summary>
  public static class AttributeHelper
  {
    /// <summary>
    /// 获取特性。
    /// </summary>
    /// <typeparam name="TAttribute"></typeparam>
    /// <param name="customAttributeProvider"></param>
    /// <returns></returns>
    public static TAttribute GetCustomAttribute<TAttribute>(ICustomAttributeProvider customAttributeProvider) where TAttribute : Attribute
    {
      return GetCustomAttribute<TAttribute>(customAttributeProvider, false);
    }

    /// <summary>
    /// 获取特性。
    /// </summary>
    /// <typeparam name="TAttribute"></typeparam>
    /// <param name="customAttributeProvider"></param>
    /// <returns></returns>
    public static TAttribute GetCustomAttribute<TAttribute>(ICustomAttributeProvider customAttributeProvider, bool inherit) where TAttribute : Attribute
    {
      Check.NotNull(customAttributeProvider, "customAttributeProvider");
      // GetCustomAttributes returns an empty array, not null, when nothing matches, so the Length
      // test is enough.
      object[] arrAttributes = customAttributeProvider.GetCustomAttributes(typeof(TAttribute), inherit);
      // When several attributes match, only the first one is returned; otherwise the result is
      // null.
      if (arrAttributes.Length > 0)
        return arrAttributes[0] as TAttribute;
      return default(TAttribute);
    }

    /// <summary>
    /// 获取特性集合。
    /// </summary>
    /// <typeparam name="TAttribute"></typeparam>
    /// <param name="customAttributeProvider"></param>
    /// <returns></returns>
    public static TAttribute[] GetCustomAttributes<TAttribute>(ICustomAttributeProvider customAttributeProvider) where TAttribute : Attribute
    {
      return GetCustomAttributes<TAttribute>(customAttributeProvider, false);
    }

    /// <summary>
    /// 获取特性集合。
    /// </summary>
    /// <typeparam name="TAttribute"></typeparam>
    /// <param name="customAttributeProvider"></param>
    /// <returns></returns>
    public static TAttribute[] GetCustomAttributes<TAttribute>(ICustomAttributeProvider customAttributeProvider, bool inherit) where TAttribute : Attribute
    {
      Check.NotNull(customAttributeProvider, "customAttributeProvider");
      // The array comes back typed as TAttribute[], so the "as" cast keeps every element.
      object[] attributes = customAttributeProvider.GetCustomAttributes(typeof(TAttribute), inherit);
      // An empty result is turned into null, so callers must null-check instead of testing Length.
      if (attributes.Length > 0)
      {
        return attributes as TAttribute[];
      }
      else
        return null;
    }

    /// <summary>
    /// 获取特性。
    /// </summary>
    /// <typeparam name="TAttribute"></typeparam>
    /// <param name="value"></param>
    /// <returns></returns>
    public static TAttribute GetCustomAttribute<TAttribute>(Enum value) where TAttribute : Attribute
    {
      // Enum is a reference type here, so a boxed null is possible and yields null.
      if (value == null) return default(TAttribute);

      Type type = value.GetType();
      // The member is looked up by the value's name. A combined flags value or an undefined
      // numeric value has no such member and yields null.
      MemberInfo[] members = type.GetMember(value.ToString());
      if (members.Length == 0) return default(TAttribute);
      return GetCustomAttribute<TAttribute>(members[0]);
    }
  }
}
