using UnityEngine;

/// <summary>
/// A creature that a ChickenNest spawns: the nest hands it the circle it stays in and itself.
/// </summary>
public interface INestChild
{
    SphereCollider unitCircle { get; set; }
    ChickenNest chickenNest { get; set; }
}
