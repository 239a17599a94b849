// Host: the girl model that Level1, Level3, Level4 and Level5 share: a ModelController over a DragonBones armature
// whose child objects are its slots.
using DragonBones;
using UnityEngine;

namespace Host
{
    public static class ModelKit
    {
        // slot name, local y on the armature (world units)
        static readonly (string, float)[] Slots =
        {
            ("dress", 0f), ("hair1", 2.2f), ("hair2", 2.2f), ("hair3_q", 2.2f), ("hair3_h", 2.2f), ("hair4", 2.2f),
            ("hair5_q", 2.2f), ("hair5_h", 2.2f), ("hair6", 2.2f), ("eyes", 2.1f), ("eyebrow", 2.2f), ("jacket0", 0.6f),
            ("jacket_l", 0.6f), ("jacket_r", 0.6f), ("bottoms", -0.8f), ("bottoms9_r", -0.8f), ("bottoms_dress", -0.8f),
            ("shoe_l", -3f), ("shoe_r", -3f), ("socks_l", -2.6f), ("socks_r", -2.6f), ("headdress", 2.8f),
            ("lip", 1.8f), ("blush", 1.9f), ("eyeshadow", 2.1f), ("eyeliner", 2.1f), ("eyelash", 2.1f),
        };

        /// <summary>
        /// Creates "modelController" under parent and an "unityArmature" child holding the
        /// UnityArmatureComponent. It gives the armature one child per Slots entry, then adds the
        /// ModelController and fills in its fields, and returns that controller.
        /// </summary>
        public static ModelController Build(Transform parent)
        {
            GameObject go = Kit.Go("modelController", parent);
            GameObject arm = Kit.Go("unityArmature", go.transform);
            UnityArmatureComponent armature = arm.AddComponent<UnityArmatureComponent>();
            // Each slot object is a child of the armature object, not of the controller, placed at
            // x 0 and the y listed in Slots, and added in the order of that array.
            foreach ((string name, float y) in Slots)
                Kit.Go(name, arm.transform, 0, y);

            ModelController model = go.AddComponent<ModelController>();
            model.unityArmature = armature;
            // The DragonBones data name and the armature name are handed over as they stand.
            model.dragonBonesName = "4005girl_dh_backup";
            model.armatureName = "4005girl_dh";
            // A 1x1 blank sprite; both the sprite and its texture carry the name
            // "transparentSprite".
            Sprite clear = Kit.Blank(1, 1);
            clear.name = "transparentSprite";
            clear.texture.name = "transparentSprite";
            model.transparentSprite = clear;
            model.select_particle = Kit.Go("select_particle", go.transform).AddComponent<Particle2DSystem>();
            // Each anchor sits at the y of its matching slots: jacketPos 0.6 as
            // jacket0/jacket_l/jacket_r, pantPos -0.8 as the bottoms, shoePos -3 as the shoes,
            // socksPos -2.6 as the socks, headdressPos 2.8 as headdress. They are children of the
            // controller rather than of the armature.
            model.jacketPos = Kit.Go("jacketPos", go.transform, 0, 0.6f).transform;
            model.pantPos = Kit.Go("pantPos", go.transform, 0, -0.8f).transform;
            model.shoePos = Kit.Go("shoePos", go.transform, 0, -3f).transform;
            model.socksPos = Kit.Go("socksPos", go.transform, 0, -2.6f).transform;
            model.headdressPos = Kit.Go("headdressPos", go.transform, 0, 2.8f).transform;
            return model;
        }
    }
}
