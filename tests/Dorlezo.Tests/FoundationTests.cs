/*
 * Tests the game foundation: big-number arithmetic and formatting, protected doubles, rationals,
 * JSON mapping, encrypted preferences, statistics kept across a save, alarm timing and registry
 * modifiers. xUnit builds a new FoundationTests for each test, so each test gets its own temp
 * preferences file, cleared preferences and the same encryption token, and Dispose deletes the
 * file afterwards. Settings, RegistrySettings and Boost are minimal implementations of the
 * manager, registry and modifier data interfaces that the tests pass in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Statistics;
using Dorlezo.Timing;
using Dorlezo.Util.LitJson;
using NordeVex.Encryption;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using Xunit;

namespace Dorlezo.Tests
{
    /// <summary>
    /// Every test here shares the static PlayerPrefs, Time and ManagerPack, so they run one at a time.
    /// </summary>
    [CollectionDefinition("foundation", DisableParallelization = true)]
    public class FoundationCollection { }

    /// <summary>
    /// Manager data that asks for updates with a zero interval, used for every manager the tests
    /// add.
    /// </summary>
    public class Settings : IManagerData
    {
        public bool Update { get { return true; } }
        public float UpdateInterval { get { return 0; } }
    }

    public class RegistrySettings : Settings, IRegistryData
    {
        public Dictionary<string, GenericRegistryValue> BaseValues { get; set; }
    }

    public class Boost : IModifierDefinition
    {
        public string RegistryValue { get; set; }
        public Modification Modification { get; set; }
        public GenericRegistryValue Value { get; set; }
        public string ReadableName { get { return "Damage"; } }
        public bool IsEmpty { get { return false; } }
    }

    [Collection("foundation")]
    public class FoundationTests : IDisposable
    {
        /// <summary>
        /// The GUID makes each test instance's preferences file unique, so saves from one test are
        /// not seen by another.
        /// </summary>
        private readonly string prefs = Path.Combine(Path.GetTempPath(), "dorlezo-tests-" + Guid.NewGuid() + ".json");

        public FoundationTests()
        {
            // The path is set before PlayerPrefs is touched, so DeleteAll and every later read or
            // write in the test go to this file.
            Environment.SetEnvironmentVariable("DORLEZO_PLAYERPREFS", prefs);
            PlayerPrefs.DeleteAll();
            Encryption.SetToken("test-token");
        }

        public void Dispose()
        {
            // File.Delete does not throw when a test never wrote the file.
            File.Delete(prefs);
        }

        [Fact]
        public void BigIntegerTruncatesComparesAndReads()
        {
            // 22.9 becomes 22, so the constructor truncates rather than rounds.
            BigInteger gold = new BigInteger(22.9);
            Assert.Equal(22, gold.Value);
            // Each comparison sits on or next to its boundary: 25 > 24, 20 <= 20 and 44 >= 44.
            Assert.True(gold + 3 > 24 && gold - 2 <= 20 && gold * 2 >= 44);
            Assert.Equal(2500, (BigInteger.MultiplyFloating(1000, 2.5) + 0).Value);
            BigInteger quotient, remainder;
            BigInteger.Divide(10, 3, out quotient, out remainder);
            // 10 / 3 gives quotient 3 and remainder 1.
            Assert.Equal(new[] { 3d, 1d }, new[] { quotient.Value, remainder.Value });
            Assert.False(default(BigInteger).Initialized);
            // Infinity is kept rather than clamped to a finite value.
            Assert.True(double.IsPositiveInfinity(new BigInteger(double.PositiveInfinity).Value));

            Assert.Equal("999", new BigInteger(999).ToReadable());
            Assert.Equal("1.23M", new BigInteger(1234567).ToReadable(4, 2));
            Assert.Equal("12.3K", new BigInteger(12345).ToReadable(3, 1));
            // 1.5e15 is formatted with the "aa" suffix, and the call's final true puts a space
            // before it.
            Assert.Equal("1.5 aa", new BigInteger(1.5e15).ToReadable(4, 2, string.Empty, true));
        }

        [Fact]
        public void ProtectedDoubleKeepsItsDefaultThroughArithmetic()
        {
            ProtectedDouble sum = new ProtectedDouble(1, 7) + 1d;
            // The default value is kept as raw long bits in a private field, so it is read by
            // reflection and converted back with Int64BitsToDouble.
            var bits = typeof(ProtectedDouble).GetField("m_default_value", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Equal(2d, (double)sum);
            // The sum is 2 but still carries the 7 given to its left operand.
            Assert.Equal(7d, BitConverter.Int64BitsToDouble((long)bits.GetValue(sum)));
        }

        [Fact]
        public void RationalAddsAFractionWithItsSignOnTheDenominator()
        {
            // The reciprocal of -3/1 is 1/-3, with the sign on the denominator. Adding 1/2 gives
            // (1·2 + 1·(-3)) / (-3·2) = -1/-6, which prints as "1/6".
            Rational sum = new Rational(-3, 1).GetReciprocal() + new Rational(1, 2);
            Assert.Equal("1/6", sum.ToString());
        }

        class Animal : Constructible
        {
            /// <summary>
            /// Marked so the mapper writes this member even though its setter is private.
            /// </summary>
            [SerializeField]
            internal int Legs { get; private set; }
            /// <summary>
            /// Marked so the mapper leaves it out; the copy must come back with null.
            /// </summary>
            [DontSerialize]
            public string Nickname;
            public Dictionary<int, Animal> Friends = new Dictionary<int, Animal>();
            public bool Constructed;
            internal Animal(int legs) { Legs = legs; }
            public void Construct() { Constructed = true; }
        }

        class Dog : Animal
        {
            /// <summary>
            /// A private field that is kept only because of the attribute.
            /// </summary>
            [SerializeField]
            private DateTime born;
            public Dog() : base(4) { }
            public DateTime Born { get { return born; } set { born = value; } }
        }

        [Fact]
        public void JsonMapperKeepsMarkedMembersSubclassesAndConstructs()
        {
            var cat = new Animal(3) { Nickname = "Tom" };
            // A Dog is stored under the base type, which checks that the subtype survives.
            // DateTime.MaxValue checks the most extreme date.
            cat.Friends[7] = new Dog { Born = DateTime.MaxValue };
            var copy = JsonMapper.ToObject<Animal>(JsonMapper.ToJson(cat));

            Assert.Equal(3, copy.Legs);
            Assert.Null(copy.Nickname);
            var dog = Assert.IsType<Dog>(copy.Friends[7]);
            Assert.Equal(DateTime.MaxValue, dog.Born);
            // Construct was never called on the originals, so true here means the mapper called it
            // on both the parent and the nested object.
            Assert.True(copy.Constructed && dog.Constructed);
        }

        [Fact]
        public void EncryptionHidesAndRestoresValues()
        {
            Encryption.WriteEncrypted("Paying", true.ToString());
            // The stored string must not contain the plain value.
            Assert.DoesNotContain("True", PlayerPrefs.GetString("Paying"));
            Assert.True(Encryption.ReadEncrypted("Paying", false));
            // A missing key with no default gives null.
            Assert.Null(Encryption.ReadEncrypted<string>("absent"));
        }

        [Fact]
        public void StatisticsAreCountedAndKeptAcrossASave()
        {
            var pack = new ManagerPack();
            pack.Add(new StatisticsManager(), new Settings());
            pack.Start();
            StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 2);
            BigInteger heard = 0;
            // Registered after the first add, the listener then gets the running total 5, not the
            // added 3.
            StatisticsManager.RegisterListener(Statistic.QUESTS_FINISHED, (BigInteger v) => heard = v);
            StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 3);
            Assert.Equal(5, heard.Value);
            pack.Save();

            // A fresh pack and manager must load the saved total from preferences.
            var next = new ManagerPack();
            next.Add(new StatisticsManager(), new Settings());
            next.Start();
            Assert.Equal(5, StatisticsManager.GetStatistic(Statistic.QUESTS_FINISHED).Value);
            // A statistic that was never added to reads 0.
            Assert.Equal(0, StatisticsManager.GetStatistic(Statistic.ChestsOpened).Value);
            StatisticsManager.RegisterListener(Statistic.QUESTS_FINISHED, (BigInteger v) => heard = v);
            StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 1);
            Assert.Equal(6, heard.Value);
        }

        [Fact]
        public void AlarmClockFiresAnAlarmOnce()
        {
            var pack = new ManagerPack();
            pack.Add(new AlarmClock(), new Settings());
            pack.Start();
            // The clock starts at elapsed 0, so the alarm is due at 10 seconds.
            Time.Init(new DateTime(2020, 1, 1), 0);
            int rung = 0;
            AlarmClock.SetAlarm(TimeSpan.FromSeconds(10), () => rung++);

            // After 5 seconds the alarm is not yet due.
            Time.Update(5, 5);
            pack.Update(Time.DeltaTime);
            Assert.Equal(0, rung);
            Time.Update(6, 11);
            pack.Update(Time.DeltaTime);
            // One more tick after the alarm has fired checks that it does not ring a second time.
            Time.Update(1, 12);
            pack.Update(Time.DeltaTime);
            Assert.Equal(1, rung);
        }
    
        [Fact]
        public void RegistryValueTakesAModifierAndLosesItAgain()
        {
            // The value is taken before Load and must still pick up the base value that Load sets.
            DynamicValue<float> damage = Registry.GetValue<float>("test.damage");
            int changes = 0;
            damage.OnValueChange.StrippedEvent += () => changes++;
            Registry.Load(new RegistrySettings { BaseValues = new Dictionary<string, GenericRegistryValue> { { "test.damage", new FloatValue(2f) } } });
            Assert.Equal(2f, (float)damage);

            var boost = new Boost { RegistryValue = "test.damage", Modification = Modification.Multiply, Value = new FloatValue(1.5f) };
            var twin = new RegistryValueModifier(Modification.Multiply, new FloatValue(1.5f));
            // Apply returns the modifier instance it added, which is later needed to remove it.
            RegistryValueModifier added = boost.Apply();
            Registry.GetGenericValue("test.damage").AddModifier(new RegistryValueModifier(Modification.Add, new FloatValue(1f)));
            // (2 + 1) × 1.5 = 4.5, so Add is applied before Multiply even though it was added
            // second.
            Assert.Equal(4.5f, damage.Value);
            Assert.Equal("+50%", boost.ReadableChange());

            // The twin has the same settings but is a different instance. Removing it changes
            // nothing, so removal goes by instance.
            boost.LoadValue().RemoveModifier(twin);
            Assert.Equal(4.5f, damage.Value);
            boost.LoadValue().RemoveModifier(added);
            Assert.Equal(3f, damage.Value);
            // Four changes: Load, the multiplier, the addition and the removal.
            Assert.Equal(4, changes);
            // A value registered as float cannot be read as int.
            Assert.Throws<InvalidCastException>(() => Registry.GetValue<int>("test.damage"));
        }
    }
}
