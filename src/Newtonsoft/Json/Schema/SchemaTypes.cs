/*
 * Declares how to name schemas that lack an id, and the handler type for validation events.
 */
namespace Newtonsoft.Json.Schema
{
    public enum UndefinedSchemaIdHandling
    {
        None = 0,
        UseTypeName = 1,
        UseAssemblyQualifiedName = 2
    }

    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
