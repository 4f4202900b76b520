/*
 * Drives the role-select popup in the booted main scene. Choosing a role and confirming must store
 * its index in a freshly read record and dress the current role from that record's dress list. The
 * popup must then be closed, with no errors logged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class RoleSelectTests
    {
        [Fact]
        public void RoleSelect_ChosenRoleIsDressedFromItsRecordAndKept()
        {
            GameWorld.BootMain();
            TallenorRoleEntity player = TallenorRoot.GetInstance<TallenorRoleControl>().CurRole;
            TallenorMainController.ShowPopup("SelectRolePopup");
            Player.StepSeconds(1.5f);
            SelectRolePopup popup = Object.FindObjectOfType<SelectRolePopup>();

            // Clicking Role_2 must switch the highlight: selectUis[2] shows and selectUis[0]
            // hides.
            Pointer.Click(GameObject.Find("Role_2"));
            Assert.True(popup.selectUis[2].activeSelf);
            Assert.False(popup.selectUis[0].activeSelf);
            Pointer.Click(GameObject.Find("Ok"));
            Player.StepSeconds(1f);

            var record = new GameRecordStateModel();
            Assert.Equal(2, record.GetCurRoleIndex);
            List<string> dress = record.GetCurRecordRole.dressList;
            // Both sides become sets, so the order and repeats in the dress list don't matter;
            // only which ids are worn is compared.
            Assert.Equal(new HashSet<string>(dress), new HashSet<string>(player.Dress.GetAllDressIds()));
            // Unity's overloaded equality makes a destroyed popup compare equal to null.
            Assert.True(popup == null);
            Assert.Empty(Player.Errors);
        }
    }
}
