/*
 * Read-only spell definition: display text, cast range, controller, virtual controller and
 * indicator ids, and damage as a flat amount plus a scale. It also holds a target filter, int
 * timings, movement and rotation permissions for casting and channeling, animation names and extra
 * data.
 */
using System.Collections.Generic;
using ArenaMode.CoreGameplay;

namespace ArenaMode
{
  public interface IArenaSpellData
  {
    string ID { get; }
    string Name { get; }
    string Description { get; }
    string IconPath { get; }
    float CastRange { get; }
    string SpellControllerName { get; }
    string VirtualControllerPath { get; }
    string IndicatorId { get; }
    bool AbleToCancelWhileExecuting { get; }
    float FlatDamage { get; }
    float DamageScale { get; }
    ArenaTargetFilter TargetFilter { get; }
    /// <summary>
    /// Timings are ints, like CurrentCoolDown and CurrentChannelTime on IArenaSpell.
    /// </summary>
    int CastDuration { get; }
    int CastTriggerFrame { get; }
    int Cooldown { get; }
    int ChannelDuration { get; }
    int RequireChannelDuration { get; }
    bool CanMoveOnCasting { get; }
    bool CanRotateOnCasting { get; }
    bool CanMoveOnChannelling { get; }
    bool CanRotateOnChanneling { get; }
    string CastAnimation { get; }
    string FinishCastAnimation { get;  }
    string ChannelAnimation { get; }
    string FinishChannelAnimation { get; }
    IEnumerable<KeyValuePairData> AdditionalData { get; }
  }
}
