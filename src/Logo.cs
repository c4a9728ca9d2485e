/*
 * Serializable logo with value equality: two logos are equal only when both are visible and they
 * share url and texture.
 */
using System;
using UnityEngine;

[Serializable]
public class Logo : IEquatable<Logo>
{
    public string url;
    public bool visible;
    public Texture2D texture;

    public override bool Equals(object other) => Equals(other as Logo);
    public bool Equals(Logo other)
    {
        if (other == null) return false;

        // Because both visible flags must be true, a logo with visible false is not even equal to
        // itself.
        return this.url == other.url
            && this.visible
            && other.visible
            && this.texture == other.texture;
    }
    public override int GetHashCode() {
       unchecked
       {
           int result = 17;
           result = result * 23 + url.GetHashCode ();
           result = result * 23 + visible.GetHashCode ();
           // Hashes only whether a texture is present, which still agrees with Equals because
           // equal logos share a texture.
           result = result * 23 + (texture == null).GetHashCode ();
           return result;
       }
    }
}
