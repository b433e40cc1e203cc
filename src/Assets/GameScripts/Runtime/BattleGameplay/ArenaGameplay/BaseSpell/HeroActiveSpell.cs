/*
 * Hero spell base: every owner change also caches the owner as IArenaHero, or null if it is not
 * one.
 */
namespace ArenaMode.CoreGameplay {
	public class HeroActiveSpell : BaseArenaActiveSpell {
		protected IArenaHero heroOwner;

		protected override void DoSetSpellOwner(IArenaCharacter character) {
			base.DoSetSpellOwner(character);
			this.heroOwner = this.spellOwner as IArenaHero;
		}
	}
}
