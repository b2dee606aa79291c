using UnityEngine;
using UnityStub;

namespace Host
{
    // The player: the ostrich prefab NetworkHelper instantiates (playerPrefab for body type 0, playerPrefab2
    // for the others), with the bones and children GameManager, HatControl and OstrichController look up.
    public static partial class Scenes
    {
        static readonly string[] OstrichClips = { "idle", "walk", "trott", "run", "runAlt", "jumpPose", "headDown", "dance" };

        // Built once per engine (prefabs outlive scene loads); returns the prefab registered under that name.
        public static GameObject OstrichPrefab(string name = "Ostrich")
        {
            GameObject old = Engine.GetPrefab(name);
            if (old != null) return old;

            var go = New(name);
            go.tag = "Player";
            Add<PhotonView>(go);
            Add<AudioSource>(go);
            var cc = Add<CharacterController>(go);
            cc.height = 1.4f;
            cc.center = new Vector3(0f, 0.7f, 0f);
            var anim = Clips(Add<Animation>(go), OstrichClips);
            // The kick outlasts its hit, which comes 0.8 s into the kick played at speed 1.5.
            anim.AddClip(new AnimationClip("kick", 2f), "kick");

            Add<ParticleSystem>("FeatherFX", go);
            Add<ParticleSystem>("Ripple", go);
            var body = Add<SkinnedMeshRenderer>("_duToonOstrich_25176", go);
            body.sharedMaterials = new[] { new Material { name = "duToonOstrich" } };
            var pelvis = New("Bip01 Pelvis", New("Bip01", go));
            New("rToe", New("Bip01 R Leg", pelvis));
            New("lToe", New("Bip01 L Leg", pelvis));
            New("TailMod", pelvis);
            var hatBone = New("HatBone", New("head", New("Bip01 Neck", pelvis)));
            for (int i = 200; i <= 212; i++) New("Hat" + i, hatBone);
            New("Glasses02", hatBone);

            var oc = Add<OstrichController>(go);
            oc.idleAnimation = anim.GetClip("idle");
            oc.walkAnimation = anim.GetClip("walk");
            oc.trottAnimation = anim.GetClip("trott");
            oc.runAnimation = anim.GetClip("run");
            oc.runAltAnimation = anim.GetClip("runAlt");
            oc.jumpPoseAnimation = anim.GetClip("jumpPose");
            oc.kickAnimation = anim.GetClip("kick");
            oc.headDownAnimation = anim.GetClip("headDown");
            oc.danceAnimation = anim.GetClip("dance");
            oc.ScreamSound0 = Clip("Scream0");
            oc.ScreamSound1 = Clip("Scream1");
            oc.ScreamSound2 = Clip("Scream2");
            oc.HeadDownSound = Clip("HeadDown");
            oc.HeadUpSound = Clip("HeadUp");
            oc.FoodSound = Clip("Food");
            oc.Bug = SmallPrefab("Bug", "Bug");

            var gm = Add<GameManager>(go);
            gm.HitSound = Clip("Hit");
            gm.HitSoundAmphora = Clip("HitAmphora");
            gm.DirtSound = Clip("Dirt");
            gm.DirtPrefab = Engine.MakePrefab(Add<ParticleSystem>("RoadDirt").gameObject);
            gm.BubblePrefab = Engine.MakePrefab(Add<ParticleSystem>("OxygenBubble").gameObject);
            gm.Skins = new Texture[11];
            for (int i = 0; i < gm.Skins.Length; i++) gm.Skins[i] = new Texture2D(4, 4) { name = "OstrichSkin" + i };
            gm.companion = CompanionPrefab();

            var hm = Add<HitManager>(go);
            hm.HitSound = gm.HitSound;
            hm.HitSoundAmphora = gm.HitSoundAmphora;
            hm.HitSoundAmphora2 = Clip("HitAmphora2");
            hm.BonusSphere = BonusSpherePrefab();

            Add<HatControl>(go);
            Engine.RegisterPrefab(name, Engine.MakePrefab(go));
            return go;
        }

        static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

        // Blank clips added by name: the engine's animation["name"] is null for a name never added.
        static Animation Clips(Animation anim, params string[] names)
        {
            foreach (string name in names) anim.AddClip(new AnimationClip(name, 1f), name);
            return anim;
        }

        // A pet chicken that follows its owner (GameManager.companion; spawned from the "FX" pool); well fed, it
        // lays the golden companion egg.
        static GameObject CompanionPrefab()
        {
            GameObject old = Engine.GetPrefab("ChickenCompanion");
            if (old != null) return old;
            var go = New("ChickenCompanion");
            go.tag = "Pumpkin"; // kicked as HitManager kicks a pumpkin: TakeControl, then HitObject
            Add<PhotonView>(go);
            Add<AudioSource>(go);
            Add<Rigidbody>(go);
            Add<SphereCollider>(go).radius = 0.3f;
            Clips(Add<Animation>(go), "idle", "walk");
            Add<SkinnedMeshRenderer>("ChickenMesh", go);
            Add<ParticleSystem>("Ripple", go);
            Add<ParticleSystem>("FeatherFX", go);
            var ai = Add<AiChicken>(go);
            ai.compEgg = SmallPrefab("EggYellowComp", "EggSpecial");
            ai.FeedSound = Clip("Feed");
            ai.KickedSound = Clip("Kicked");
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go;
        }

        // A pickup thrown out by a kick (HitManager.CreateBonus): a small sphere that flies to the player.
        static GameObject BonusSpherePrefab()
        {
            GameObject old = Engine.GetPrefab("BonusSphere");
            if (old != null) return old;
            var go = SmallPrefab("BonusSphere", "BonusSphere");
            Add<Rigidbody>(go);
            Add<iTweenFollow>(go);
            return go;
        }

        // A tagged trigger sphere, registered for Resources.Load under its name.
        static GameObject SmallPrefab(string name, string tag)
        {
            GameObject old = Engine.GetPrefab(name);
            if (old != null) return old;
            var go = New(name);
            go.tag = tag;
            var sc = Add<SphereCollider>(go);
            sc.isTrigger = true;
            sc.radius = 0.2f;
            Engine.RegisterPrefab(name, Engine.MakePrefab(go));
            return go;
        }
    }
}
