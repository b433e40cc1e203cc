/*
 * Data for one kill-log entry: the heroes of the killer and the victim, their user names, the
 * killer's weapon, and a red-team flag for each side.
 */
namespace ArenaMode.SolePvpGameplay {
    public class ShowKillLogData {
        public string heroSuspectId;
        public string heroVictimId;
        public string suspectUserName;
        public string victimUserName;
        public string heroSuspectWeaponId;
        public bool isSuspectRedTeam;
        public bool isVictimRedTeam;

        public ShowKillLogData(
            string heroSuspectId, 
            string heroVictimId, 
            string suspectUserName, 
            string victimUserName, 
            string heroSuspectWeaponId, bool isSuspectRedTeam, bool isVictimRedTeam) {
            this.heroSuspectId = heroSuspectId;
            this.heroVictimId = heroVictimId;
            this.suspectUserName = suspectUserName;
            this.victimUserName = victimUserName;
            this.heroSuspectWeaponId = heroSuspectWeaponId;
            this.isSuspectRedTeam = isSuspectRedTeam;
            this.isVictimRedTeam = isVictimRedTeam;
        }
    }
}
