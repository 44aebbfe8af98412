/*
 * Manager settings that add a MaximumTime span to the update flag and interval.
 */
using System;
using Dorlezo.Management;

namespace Dorlezo
{
    public interface IIdleGoldData : IManagerData
    {
        TimeSpan MaximumTime { get; }
    }
}
