/*
 * Holds a material with textures keyed by name, and reApply sets each stored texture back onto
 * that material.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class MatAndTex {
  public Material material;
  public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

  public void reApply() {
    if (material == null || textures == null || textures.Count == 0) return;

    foreach(KeyValuePair<string, Texture> textureEntry in textures) {
      // Each key is passed as the material's texture property name.
      material.SetTexture(textureEntry.Key, textureEntry.Value);
    }
  }
}
