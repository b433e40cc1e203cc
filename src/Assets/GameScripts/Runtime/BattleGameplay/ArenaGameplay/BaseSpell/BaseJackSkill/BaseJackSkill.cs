/*
 * Base for Jack's skills. It adds a lock flag that blocks casting, caches the owner as JackHero,
 * and listens for character deaths while active so that the owner's own death calls the
 * overridable Cancel hook.
 */
using System;

namespace ArenaMode.CoreGameplay {
	public class BaseJackSkill : HeroActiveSpell {
		protected JackHero jackHero;
		
		private bool isLocked;
		public bool IsLocked {
			get => this.isLocked;
			// Raises onLockStatusChanged on every assignment, including when the value is
			// unchanged.
			protected set {
				this.isLocked = value;
				this.onLockStatusChanged?.Invoke(this.isLocked);
			}
		}

		public event Action<bool> onLockStatusChanged;
		
		public virtual bool AbleToRecast() { return false; }

		public override void SetActive(bool value) {
			base.SetActive(value);

			if (value) {
				ArenaNetworkEventManager.coreGameplay.RegisterListener(CoreGameplayEventID.CharacterDie, this.OnCharacterDie);
			}
			else {
				ArenaNetworkEventManager.coreGameplay.RemoveListener(CoreGameplayEventID.CharacterDie, this.OnCharacterDie);
			}
		}

		protected virtual void OnCharacterDie(object obj) {
			// Deaths of any other character are ignored.
			if ((obj as CharacterDieData).victim != this.SpellOwner) {
				return;
			}

			this.Cancel();
		}

		protected virtual void Cancel() { }

		protected override void DoSetSpellOwner(IArenaCharacter character) {
			base.DoSetSpellOwner(character);
			
			if (character != null) {
				this.jackHero = (JackHero)character;
			}
		}
		
		public virtual void Lock() {
			this.IsLocked = true;
		}

		public virtual void Unlock() {
			this.IsLocked = false;
		}

		public override bool CanCast() {
			// A locked skill cannot cast even when every base condition passes.
			return base.CanCast() && !this.IsLocked;
		}
	}
}
