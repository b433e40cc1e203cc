/*
 * FishNet serializer pair for CharacterStat that sends its five float fields as fixed-point Int32
 * values scaled by 1000, followed by the calculating type as one byte.
 */
using FishNet.Serializing;

namespace ArenaMode.CoreGameplay
{
    public static class CustomStatSerializer
    {
        public static void WriteArenaUnitStat(this Writer writer, CharacterStat value)
        {
            // The cast truncates toward zero, so 1.2345 is sent as 1234 and read back as 1.234;
            // values beyond about ±2.1 million do not fit.
            writer.WriteInt32((int)(value.BaseValue * 1000));
            writer.WriteInt32((int)(value.FlatBonus * 1000));
            writer.WriteInt32((int)(value.PercentBonus * 1000));
            writer.WriteInt32((int)(value.Minimum * 1000));
            writer.WriteInt32((int)(value.Maximum * 1000));
            writer.WriteByte((byte)value.CalculatingType);
        }

        public static CharacterStat ReadArenaUnitStat(this Reader reader)
        {
            var newStat = new CharacterStat();
            // Fields are read in write order, and each read is skipped once the buffer ends, which
            // leaves later fields at their CharacterStat defaults.
            if (reader.Position < reader.Length) newStat.BaseValue = reader.ReadInt32() / 1000f;
            if (reader.Position < reader.Length) newStat.FlatBonus = reader.ReadInt32() / 1000f;
            if (reader.Position < reader.Length) newStat.PercentBonus = reader.ReadInt32() / 1000f;
            if (reader.Position < reader.Length) newStat.Minimum = reader.ReadInt32() / 1000f;
            if (reader.Position < reader.Length) newStat.Maximum = reader.ReadInt32() / 1000f;
            if (reader.Position < reader.Length) newStat.CalculatingType = (StatCalculatingType)reader.ReadByte();
            return newStat;
        }
    }
}
