// Plain stand-in for the Tremble map importer's API (TinyGoose.Tremble): the attribute and callback that an
// imported brush entity's component uses.
using System;

namespace TinyGoose.Tremble;

[AttributeUsage(AttributeTargets.Class)]
public class BrushEntityAttribute : Attribute
{
    public BrushEntityAttribute(string name, string group = null)
    {
    }
}

public interface IOnImportFromMapEntity
{
    void OnImportFromMapEntity(MapBsp mapBsp, BspEntity entity);
}

public class MapBsp
{
}

public class BspEntity
{
}
