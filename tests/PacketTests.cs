/*
 * Checks how PacketManager routes a server reply through a packet's per-minor receivers to result
 * callbacks, parameter callbacks and the OnPacketResult events. TestPacket registers receivers for
 * the Login and Shop minors under GameMajor. LoginListener is bound to that major and those minors
 * by attributes, records result codes and parameter calls, and can refuse delivery through Open.
 * The RegistState a listener is built with decides when it registers: for its lifetime, while
 * enabled, or only when its owner calls AddPacketBaseCallback.
 */
using System.Collections.Generic;
using AS;
using AS.Define;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PacketTests
{
    const ushort GameMajor = 7;
    const ushort Login = 1;
    const ushort Shop = 2;

    // A game packet: its receiver turns each reply into a result code.
    class TestPacket : BasePacket
    {
        public List<string> Received = new List<string>();

        public TestPacket() : base(ServerType.Game, GameMajor)
        {
            // The receiver's return value becomes the result code: 0 for a normal reply and -1 for
            // an error, giving "7/1/0" or "7/1/-1".
            _packetReceiver[Login] = (minor, data, isError) =>
            {
                Received.Add(minor + ":" + data + ":" + isError);
                return (short)(isError ? -1 : 0);
            };
            // Shop replies always produce code 5, seen as "7/2/5".
            _packetReceiver[Shop] = (minor, data, isError) => 5;
        }
    }

    [PacketCallback(GameMajor, Login)]
    class LoginListener : PacketCallbackBase
    {
        public List<string> Results = new List<string>();
        public List<string> Names = new List<string>();
        public bool Open = true;

        /// <summary>
        /// Returning false makes dispatch skip this listener while it stays registered.
        /// </summary>
        public override bool ValidPacketRecvState => Open;

        public override void PacketResultCallback(ushort major, ushort minor, short result) => Results.Add(major + "/" + minor + "/" + result);

        [PacketCallback(GameMajor, Login)]
        public void OnName(string name) => Names.Add(name);

        [PacketCallback(GameMajor, Shop)]
        public void OnShop() => Names.Add("shop");
    }

    /// <summary>
    /// Builds a listener with its _state field set to the given RegistState.
    /// </summary>
    static LoginListener MakeListener(PacketCallbackBase.RegistState state) =>
        EffectsTests.Make<LoginListener>(("_state", state));

    [Fact]
    public void ReplyReachesRegisteredCallbacksAndTheGlobalEvent()
    {
        GameRun.Start();
        var packet = new TestPacket();
        PacketManager.Instance.AddPacket(packet);
        var global = new List<string>();
        PacketManager.Instance.OnPacketResult += (major, minor, result, msg) => global.Add(major + "/" + minor + "/" + result + "/" + msg);
        var listener = MakeListener(PacketCallbackBase.RegistState.Awake_OnDestroy);

        // One reply reaches the receiver, the registered listener and the global event; only the
        // global event carries the message text.
        PacketManager.Instance.OnRecv(GameMajor, Login, "welcome");
        Assert.Equal(new[] { "1:welcome:False" }, packet.Received);
        Assert.Equal(new[] { "7/1/0" }, listener.Results);
        Assert.Equal(new[] { "7/1/0/welcome" }, global);

        // The string reaches OnName, the int sent for Login is not delivered, and Shop's call
        // reaches OnShop even with extra arguments.
        packet.SendParameterCallback(Login, "Ann");
        packet.SendParameterCallback(Login, 5);
        packet.SendParameterCallback(Shop, 1, 2);
        Assert.Equal(new[] { "Ann", "shop" }, listener.Names);

        // After the destroy takes effect on the next frame the Awake_OnDestroy listener is gone,
        // so the error reply adds no result.
        Object.Destroy(listener.gameObject);
        EngineHost.RunFrame();
        PacketManager.Instance.OnRecv(GameMajor, Login, null, true);
        Assert.Single(listener.Results);
        // The error reply's null data reaches the global event as an empty message with code -1.
        Assert.Equal("7/1/-1/", global[1]);
        Assert.Same(packet, PacketManager.Instance.GetPacketProc((MAJOR)0x107));
        // A major with no registered packet returns null.
        Assert.Null(PacketManager.Instance.GetPacketProc((MAJOR)8));
    }

    [Fact]
    public void PacketDispatchRules()
    {
        GameRun.Start();
        var packet = new TestPacket();
        PacketManager.Instance.AddPacket(packet);
        var global = new List<string>();
        packet.OnPacketResult += (major, minor, result, msg) => global.Add(minor + "/" + result);

        // A minor with no receiver is dropped, and so is an unknown major.
        packet.MsgProc(9, "x");
        PacketManager.Instance.OnRecv(8, Login, "x");
        Assert.Empty(global);
        Assert.Empty(packet.Received);

        // OnEnable_OnDisable: registered only while enabled; a closed listener is skipped.
        var listener = MakeListener(PacketCallbackBase.RegistState.OnEnable_OnDisable);
        packet.MsgProc(Login, "a");
        listener.Open = false;
        packet.MsgProc(Login, "b");
        listener.Open = true;
        listener.enabled = false;
        packet.MsgProc(Login, "c");
        // Only "a" is delivered: "b" is refused because Open is false, and "c" because the
        // disabled listener is unregistered.
        Assert.Equal(new[] { "7/1/0" }, listener.Results);

        // Custom: the owner registers; twice counts once; a destroyed entry is skipped.
        var custom = MakeListener(PacketCallbackBase.RegistState.Custom);
        // Before AddPacketBaseCallback a Custom listener gets nothing; registering twice still
        // delivers once.
        packet.MsgProc(Shop, null);
        Assert.Empty(custom.Results);
        custom.AddPacketBaseCallback();
        custom.AddPacketBaseCallback();
        packet.MsgProc(Login, "d");
        Assert.Equal(new[] { "7/1/0" }, custom.Results);
        // AddResultCallback adds the Shop minor for this listener, which the class attribute alone
        // did not cover.
        packet.AddResultCallback(Shop, custom);
        packet.MsgProc(Shop, null);
        Assert.Equal(new[] { "7/1/0", "7/2/5" }, custom.Results);
        Object.DestroyImmediate(custom.gameObject);
        packet.MsgProc(Shop, null);
        Assert.Equal(2, custom.Results.Count);
        // The packet's own event fired for all seven calls with a receiver (a, b, c, three Shop
        // calls and d), whether or not any listener got them.
        Assert.Equal(7, global.Count);

        // Removing the parameter callbacks of one minor keeps the others.
        var names = MakeListener(PacketCallbackBase.RegistState.Custom);
        names.AddPacketBaseCallback();
        // Only Shop's parameter callbacks are removed, so a Login parameter still reaches OnName.
        packet.RemoveAllParameterCallback(Shop);
        packet.SendParameterCallback(Shop);
        packet.SendParameterCallback(Login, "Bo");
        Assert.Equal(new[] { "Bo" }, names.Names);
        // After RemovePacketBaseCallback neither parameter calls nor results reach the listener.
        names.RemovePacketBaseCallback();
        packet.SendParameterCallback(Login, "Cy");
        packet.MsgProc(Login, "e");
        Assert.Equal(new[] { "Bo" }, names.Names);
        Assert.Empty(names.Results);
    }
}
