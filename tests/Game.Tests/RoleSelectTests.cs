using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class RoleSelectTests
    {
        /// <summary>The role prefab as the game's resources hold it: a model with its body parts and animator.</summary>
        static void PutRolePrefab()
        {
            GameObject role = ResourceStore.NewPrefab("role/tallenor");
            var model = new GameObject("model");
            model.transform.SetParent(role.transform, false);
            model.AddComponent<Animator>();
            foreach (string part in new[] { "girl_body", "girl_head" })
            {
                var body = new GameObject(part);
                body.transform.SetParent(model.transform, false);
                body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
            }
        }

        static SelectRolePopup MakePopup()
        {
            var popup = new GameObject("SelectRolePopup");
            popup.SetActive(false);
            var scaleParent = new GameObject("scale");
            scaleParent.transform.SetParent(popup.transform, false);
            scaleParent.AddComponent<CanvasGroup>();
            var roles = new GameObject("roles");
            roles.transform.SetParent(scaleParent.transform, false);
            var particle = new GameObject("particle").AddComponent<ParticleSystem>();
            particle.transform.SetParent(popup.transform, false);
            var selects = new GameObject[4];
            for (int i = 0; i < selects.Length; i++)
            {
                selects[i] = new GameObject("select" + i);
                selects[i].transform.SetParent(scaleParent.transform, false);
            }
            SelectRolePopup view = popup.AddComponent<SelectRolePopup>();
            view.scaleParent = scaleParent;
            view.tempRoleParent = roles;
            view.selectRoleParticle = particle;
            view.selectUis = selects;
            view.roleAnimController = new RuntimeAnimatorController();
            popup.SetActive(true);
            return view;
        }

        [Fact]
        public void RoleSelect_ChosenRoleIsDressedFromItsRecordAndKept()
        {
            GameWorld.Start();
            PutRolePrefab();
            var roleControl = TallenorRoot.GetInstance<TallenorRoleControl>();
            TallenorRoleEntity player = roleControl.CurRole;
            SelectRolePopup popup = MakePopup();
            Player.StepSeconds(1f);

            popup.ClickRoleByIndex(2);
            Assert.True(popup.selectUis[2].activeSelf);
            Assert.False(popup.selectUis[0].activeSelf);
            popup.ClickOkButton();
            Player.StepSeconds(1f);

            var record = new GameRecordStateModel();
            Assert.Equal(2, record.GetCurRoleIndex);
            List<string> dress = record.GetCurRecordRole.dressList;
            Assert.Equal(new HashSet<string>(dress), new HashSet<string>(player.Dress.GetAllDressIds()));
            Assert.True(popup == null);
            Assert.Empty(Player.Errors);
        }
    }
}
