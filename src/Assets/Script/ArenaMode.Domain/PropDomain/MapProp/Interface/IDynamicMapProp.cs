/*
 * Map prop that is also a team unit, initialized from prop data and a skin id, with separate calls
 * to load the prop data and extra key-value data.
 */
using Object = UnityEngine.Object;
using System.Collections.Generic;

namespace ArenaMode
{
    /// <summary>
    /// Walkable and PreventBulletGoThrough come from IStaticMapProp and also appear on PropData.
    /// </summary>
    public interface IDynamicMapProp : IStaticMapProp, IArenaGameUnit
    {
        IMapPropData PropData { get; }
        int SelectedSkinId { get; }
        void InitializeProp(IMapPropData propData, int skinId);
        void LoadPropData(IMapPropData propData);
        void LoadAdditionalData(System.Collections.Generic.IEnumerable<KeyValuePairData> additionalDatas);
    }
}
