/*
 * FishNet serializer pair for CharacterStatus: the base flag, the logic as a byte, an Int32
 * modifier count and then one boolean per modifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FishNet.Serializing;

namespace ArenaMode.CoreGameplay
{
    public static class CustomStatusSerializer
    {
        public static void WriteCharacterStatus(this Writer writer, CharacterStatus status)
        {
            writer.WriteBoolean(status.BaseValue);
            writer.WriteByte((byte)status.Logic);
            if (status.Modifiers != null)
            {
                // Count() enumerates the modifiers here and again in the loop; a null list is
                // written as count 0.
                writer.WriteInt32(status.Modifiers.Count());
                foreach (var modifier in status.Modifiers)
                {
                    writer.WriteBoolean(modifier);
                }
            }
            else
            {
                writer.WriteInt32(0);
            }
        }

        public static CharacterStatus ReadCharacterStatus(this Reader reader)
        {
            var status = new CharacterStatus();
            status.SetBaseValue(reader.ReadBoolean(), (CharacterStatusLogic)reader.ReadByte());
            var modifiers = new List<bool>();
            var count = reader.ReadInt32();
            for (var i = 0; i < count; i++)
            {
                // Reading stops at the end of the buffer, so a stream shorter than its count
                // yields fewer modifiers.
                if (reader.Position >= reader.Length)
                {
                    break;
                }
                modifiers.Add(reader.ReadBoolean());
            }
            status.SetModifiers(modifiers);
            return status;
        }
    }
}
