/*
 * Identifies a machine by a set of identifier strings, taken either from the local MAC addresses
 * or parsed from a stored machine id. Two DeviceIds match when they share at least one identifier,
 * so a machine still matches its stored id after some adapters change. Both constructors throw
 * InvalidOperationException when no usable identifier remains. MachineId is the joined set for the
 * local device and the input string as given for a parsed one, while ToString always rejoins the
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.LoginAuthentication.Identification
{
    public class DeviceId
    {
        private readonly HashSet<string> uniqueIdentifiers;
        public readonly string MachineId;

        public IReadOnlyList<string> UniqueIdentifiers => uniqueIdentifiers.ToList().AsReadOnly();

        public DeviceId()
        {
            var nonEmptyNonWhiteSpace = GetNonEmptyNonWhiteSpace(Device.GetMacAddresses());
            uniqueIdentifiers = new HashSet<string>(nonEmptyNonWhiteSpace);

            // Fails on a machine where no non-loopback adapter reports an address.
            if (uniqueIdentifiers.Any(string.IsNullOrWhiteSpace) || uniqueIdentifiers.Count == 0)
            {
                throw new InvalidOperationException("Failed to get valid unique identifiers");
            }

            MachineId = GetMachineIdFromUniqueIdentifiers();
        }

        /// <summary>
        /// Allows to create a device from a previously generated machine id.
        /// </summary>
        public DeviceId(string machineIds)
        {
            if (string.IsNullOrEmpty(machineIds))
            {
                throw new InvalidOperationException("Machine Id may not be null or empty");
            }

            // Splits on '_' and ';', trimming and dropping blanks; for example, "AA_BB;CC" yields
            // AA, BB and CC.
            var nonEmptyNonWhiteSpace = GetNonEmptyNonWhiteSpace(
                machineIds.Split('_').SelectMany(id => id.Split('_')).Where(id => !string.IsNullOrWhiteSpace(id))
                .SelectMany(id => id.Split(';')).Where(id => !string.IsNullOrWhiteSpace(id)));

            uniqueIdentifiers = new HashSet<string>(nonEmptyNonWhiteSpace);

            if (uniqueIdentifiers.Any(string.IsNullOrWhiteSpace) || uniqueIdentifiers.Count == 0)
            {
                throw new InvalidOperationException("Failed to get valid unique identifiers");
            }

            // Keeps the input unchanged, so MachineId can differ from ToString; for example,
            // "AA;BB" stays as given, while ToString rejoins it as AA_BB.
            MachineId = machineIds;
        }

        private static IEnumerable<string> GetNonEmptyNonWhiteSpace(IEnumerable<string> nonEmptyNonWhiteSpace)
        {
            return nonEmptyNonWhiteSpace.Select(input => input.Trim())
                .Where(trimmed => !string.IsNullOrWhiteSpace(trimmed));
        }

        public bool IsAnyOf(IEnumerable<DeviceId> machineIds)
        {
            // True when at least one of the given ids shares an identifier with this one.
            return machineIds.Count(Matches) > 0;
        }

        public override string ToString()
        {
            return GetMachineIdFromUniqueIdentifiers();
        }

        private string GetMachineIdFromUniqueIdentifiers()
        {
            return string.Join("_", uniqueIdentifiers);
        }

        public bool Matches(DeviceId other)
        {
            // Uses ordinal, case-sensitive string equality, so "aa" does not match "AA"; a null
            // argument never matches.
            return other != null && uniqueIdentifiers.Any(id => other.uniqueIdentifiers.Any(id.Equals));
        }
    }
}
