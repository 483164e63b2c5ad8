/*
 * Writes a float or color shader property either through a MaterialPropertyBlock on a renderer or
 * straight onto a Material, and does nothing when the target is null or destroyed.
 */
using UnityEngine;


namespace AS {
    public static class MaterialUtility {
        public static void SetMaterialValue(MaterialPropertyBlock mpb, Renderer renderer, string id, float value) {
            if (mpb != null && renderer) {
                // The renderer's current block is read into mpb first, so properties already set
                // on it survive; the block is then written back with only this id changed.
                renderer.GetPropertyBlock(mpb);
                mpb.SetFloat(id, value);
                renderer.SetPropertyBlock(mpb);
            }
        }

        /// <summary>
        /// This changes the Material object itself, so every renderer using that material sees the
        /// new value.
        /// </summary>
        public static void SetMaterialValue(Material material, string id, float value) {
            if (material)
                material.SetFloat(id, value);
        }

        public static void SetMaterialValue(MaterialPropertyBlock mpb, Renderer renderer, string id, Color value) {
            if (mpb != null && renderer) {
                renderer.GetPropertyBlock(mpb);
                mpb.SetColor(id, value);
                renderer.SetPropertyBlock(mpb);
            }
        }

        public static void SetMaterialValue(Material material, string id, Color value) {
            if (material)
                material.SetColor(id, value);
        }
    }
}
