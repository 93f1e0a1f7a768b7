/*
 * Builds the player's battle HUD from Resources prefabs: movement input, weapon buttons, aim area,
 * health bars and targeting. It then subscribes to the player's death and re-init events and to
 * global kills, and shows the death or kill message, each created from Resources the first time it
 * is needed.
 */
using Game.Unit;
using UnityEngine;

namespace Game.UI
{
    public class FightUI : MonoBehaviour
    {
        private UnitObject playerTank;
        private DeathMessage deathMessage;
        private KillMessage killMessage;

        public void Init(UnitObject playerTank)
        {
            this.playerTank = playerTank;

            var persMove = Instantiate(Resources.Load<GameObject>("UI/InputMove")).GetComponentInChildren<InputMove>();
            persMove.Init();

            // The control delegate reads the joystick's world direction each time it is called
            // rather than copying it once.
            playerTank.UnitController.SetControl(new UnitController.MoveDirection(() => persMove.WorldDirection));

            var inputWeapon = Instantiate(Resources.Load<GameObject>("UI/InputWeapon")).GetComponentInChildren<InputWeapon>();
            inputWeapon.Init(playerTank.WeaponController);

            // The aim area is parented to the tank so it follows the player.
            Instantiate(Resources.Load<AimArea>("UI/AimArea"), playerTank.transform);

            var healthCont = Instantiate(Resources.Load<GameObject>("HealthBarsController")).GetComponentInChildren<HealthBarsController>();
            healthCont.Init(playerTank.UnitController);

            var targetting = Instantiate(Resources.Load<GameObject>("PlayerTargetting")).GetComponentInChildren<PlayerTargetting>();
            targetting.Init(playerTank, true);

            playerTank.UnitController.OnDie.AddListener(ShowDeathMessage);
            // The unit's OnInit event hides any death message still on screen.
            playerTank.UnitController.OnInit.AddListener(OnReSpawn);

            GameInfo.OnKill.AddListener(ShowKillMessage);
        }

        private void ShowDeathMessage(DestroyableObject who, DestroyableObject from)
        {
            if (deathMessage == null)
            {
                deathMessage = Instantiate(Resources.Load<GameObject>("DeathMessage")).GetComponentInChildren<DeathMessage>();
            }

            // A null killer makes DeathMessage show its generic "you died" text.
            deathMessage.Show(from != null ? from.Name : null);
        }

        private void ShowKillMessage(DestroyableObject who, DestroyableObject from)
        {
            // Only kills credited to the player's own UnitController produce a kill message.
            if (from != playerTank.UnitController)
                return;

            if (killMessage == null)
            {
                killMessage = Instantiate(Resources.Load<GameObject>("KillMessage")).GetComponentInChildren<KillMessage>();
            }

            killMessage.Show(who.Name);
        }

        private void OnReSpawn(DestroyableObject who)
        {
            if (deathMessage != null)
            {
                deathMessage.Hide();
            }
        }
    }
}
