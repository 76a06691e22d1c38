namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// Names the template an entity was made from and its type; the entity managers index and
    /// filter entities by that type.
    /// </summary>
    public interface ITemplateNameProviderModule
    {
        GameEntityType GameEntityType { get; }
        string TemplateName { get; }
    }
}
