using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Solbetec.Qernel
{
  /// <summary>
  /// The texts behind the settings' resource keys ("Mariner.Settings.Usage.*"), kept in
  /// Resources.resx; a key that has no text there shows as the key itself.
  /// </summary>
  internal static class ResourceTexts
  {
    private static readonly ResourceManager Manager = new ResourceManager("Solbetec.Qernel.Resources", typeof(ResourceTexts).Assembly);

    public static string Get(string key)
    {
      return Manager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
    }
  }

  /// <summary>
  /// A property description given as a resource key.
  /// </summary>
  public class ResourceDescriptionAttribute : DescriptionAttribute
  {
    public ResourceDescriptionAttribute(string key) : base(key)
    {
    }

    public override string Description
    {
      get { return ResourceTexts.Get(DescriptionValue); }
    }
  }

  /// <summary>
  /// A property category given as a resource key.
  /// </summary>
  public class ResourceCategoryAttribute : CategoryAttribute
  {
    public ResourceCategoryAttribute(string key) : base(key)
    {
    }

    protected override string GetLocalizedString(string value)
    {
      return ResourceTexts.Get(value);
    }
  }

  /// <summary>
  /// The display text of an enum member, given as a resource key; ResourceEnumConverter shows it.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class ResourceEnumDescriptionAttribute : ResourceDescriptionAttribute
  {
    public ResourceEnumDescriptionAttribute(string key) : base(key)
    {
    }
  }

  /// <summary>
  /// Converts an enum to and from the texts of its members' ResourceEnumDescription attributes;
  /// members without one convert as EnumConverter does.
  /// </summary>
  public class ResourceEnumConverter : EnumConverter
  {
    public ResourceEnumConverter(Type type) : base(type)
    {
    }

    private static ResourceEnumDescriptionAttribute DescriptionOf(FieldInfo field)
    {
      return field == null ? null : (ResourceEnumDescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(ResourceEnumDescriptionAttribute));
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
      {
        ResourceEnumDescriptionAttribute description = DescriptionOf(EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty));
        if (description != null)
          return description.Description;
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null)
      {
        foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
        {
          ResourceEnumDescriptionAttribute description = DescriptionOf(field);
          if (description != null && description.Description == text)
            return field.GetValue(null);
        }
      }
      return base.ConvertFrom(context, culture, value);
    }
  }
}
