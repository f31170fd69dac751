/*
 * Deep-copies an object graph by serializing it with BinaryFormatter into memory and deserializing
 * it back, so every type in the graph must be serializable.
 */
namespace IXVEVO.PC.Platform.Common
{
  using System.Diagnostics.CodeAnalysis;
  using System.IO;
  using System.Runtime.Serialization.Formatters.Binary;

  public static class CloneHelper
  {
    public static T DeepClone<T>(this T source)
    {
      using (MemoryStream stream = new MemoryStream())
      {
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, source);
        // The stream must be rewound before deserializing, because it is still positioned at the
        // end of the bytes just written.
        stream.Position = 0;
        return (T)formatter.Deserialize(stream);
      }
    }
  }
}
