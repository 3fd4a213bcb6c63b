/*
 * These tests build a Game level, step it with Run command strings ("drive" plus a scene object
 * name, "wait" plus seconds), and then assert on scene state such as which objects are active,
 * positions, animation states, the last sound played and textures. Each test creates its own Game
 * in a using declaration, so it is disposed when the test method ends. Run takes several commands
 * in one call and applies them in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests
{
    [Fact]
    public void TrafficComesFromTheNeighboursStopsForThePlayerAndWithdrawsFarAway()
    {
        using Game game = new Game().Level();
        game.Run("drive SpawnPoint2", "wait 5");
        Assert.True(game.Active("TrafficAgent1") && game.Active("TrafficAgent2"));
        Assert.True(game.Active("TrafficCar1"));
        // Only agents within 7 units of the player count as stopped. If both are that close, the
        // loop keeps the later one, TrafficAgent2.
        NavMeshAgent stopped = null;
        foreach (string name in new[] { "TrafficAgent1", "TrafficAgent2" })
            if (Vector3.Distance(game.Obj(name).transform.position, game.Player.transform.position) < 7f)
                stopped = game.Obj(name).GetComponent<NavMeshAgent>();
        Assert.NotNull(stopped);
        Assert.Equal(Vector3.zero, stopped.velocity);
        // Each agent is paired with a car by name suffix. The car must stay within 1.5 units of
        // its agent and must have turned its rear-left wheel.
        Transform car = game.Obj(stopped.name == "TrafficAgent1" ? "TrafficCar1" : "TrafficCar2").transform;
        Assert.True(Vector3.Distance(car.position, stopped.transform.position) < 1.5f);
        Assert.NotEqual(Quaternion.identity, car.Find("Model/WheelRL").localRotation);

        // A physics body is placed on the stopped agent and then moved away. The agent must still
        // have zero velocity, so removing the obstacle alone does not restart it while the player
        // stays near.
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<SphereCollider>();
        crate.transform.position = stopped.transform.position;
        game.Run("wait 0.1");
        crate.transform.position = new Vector3(-500f, 0f, 0f);
        game.Run("wait 0.1");
        Assert.Equal(Vector3.zero, stopped.velocity);
        // The agent is expected to move again only after the player drives back to StartPoint.
        game.Run("drive StartPoint", "wait 0.2");
        Assert.NotEqual(Vector3.zero, stopped.velocity);
        game.Run("drive FarAway", "wait 0.2");
        Assert.False(game.Obj("TrafficAgent1").activeSelf || game.Obj("TrafficAgent2").activeSelf);
        Assert.False(game.Obj("TrafficCar1").activeSelf);
    }

    [Fact]
    public void CrocodileClosesInAndBitesAtRandomOnContact()
    {
        using Game game = new Game().Level();
        Vector3 start = game.Obj("Crocodile").transform.position;
        game.Run("drive Crocodile");
        Vector3 croc = game.Obj("Crocodile").transform.position;
        Assert.NotEqual(start, croc);
        HashSet<string> seen = new HashSet<string>();
        // This polls for up to 600 frames of 0.017 s, about 10.2 s of game time, and stops early
        // once runBite has been recorded.
        for (int frame = 0; frame < 600 && !seen.Contains("runBite"); frame++)
        {
            game.Run("wait 0.017");
            seen.Add(game.Obj("Crocodile").GetComponent<Animation>().lastState);
        }
        Assert.Contains("runBite", seen);
    }

    [Fact]
    public void ElephantChargesAndTrumpetsAndFallingObjectsFall()
    {
        using Game game = new Game().Level();
        Transform elephant = game.Obj("Elephant").transform;
        // This distance is taken before driving. The elephant must end at least 1 unit closer to
        // the player than this.
        float before = Vector3.Distance(elephant.position, game.Obj("ElephantZone").transform.position);
        game.Run("drive ElephantZone", "wait 0.5");
        Assert.Equal("Elephant", SFXManager.instance.GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal("walk", elephant.GetComponent<Animation>().lastState);
        Assert.True(Vector3.Distance(elephant.position, game.Player.transform.position) < before - 1f);
        game.Run("drive StartPoint");
        Assert.Equal("idleLookAround", elephant.GetComponent<Animation>().lastState);
        game.Run("drive FallingObject");
        Assert.Equal("fall", game.Obj("FallingObject").GetComponent<Animator>().lastState);
    }

    [Fact]
    public void GatesOpenAndCloseAsThePlayerPasses()
    {
        using Game game = new Game().Level();
        Animator gate = game.Obj("Gate").GetComponent<Animator>();
        game.Run("drive GateEntry");
        Assert.Equal("gate1_open", gate.lastState);
        game.Run("drive StartPoint");
        Assert.Equal("gate1_close", gate.lastState);
    }

    [Fact]
    public void JumpTriggersSwitchCamerasAndArrowsMove()
    {
        using Game game = new Game().Level();
        game.Run("drive JumpStart");
        Assert.True(game.Active("JumpCamera"));
        Assert.False(game.Active("RCCCamera"));
        game.Run("drive JumpEnd");
        Assert.False(game.Active("JumpCamera"));
        Assert.True(game.Active("RCCCamera"));

        float arrow1 = game.Obj("Arrow1").transform.localPosition.x;
        Material crowd = game.Obj("Audience").GetComponent<Renderer>().material;
        HashSet<Texture> frames = new HashSet<Texture>();
        // Five samples taken 0.2 s apart must show exactly 3 distinct textures on the crowd
        // material.
        for (int i = 0; i < 5; i++)
        {
            game.Run("wait 0.2");
            frames.Add(crowd.mainTexture);
        }
        Assert.NotEqual(arrow1, game.Obj("Arrow1").transform.localPosition.x);
        Assert.Equal(3, frames.Count);
    }

    [Fact]
    public void ArrowsPointTowardTheDestination()
    {
        using Game game = new Game(MyVehicleProp.VehicleType.Taxi).Level();
        Transform navi = game.Obj("NaviArrow").transform;
        // The third argument is the number of decimal places used in the comparison.
        Assert.Equal(0f, navi.eulerAngles.y, 1);
        navi.position = new Vector3(0f, 0f, 200f);
        game.Run("wait 0.1");
        Assert.Equal(180f, navi.eulerAngles.y, 1);
        using Game truck = new Game(MyVehicleProp.VehicleType.Truck).Level();
        truck.Run("drive GoodsStop", "wait 6");
        Vector3 toPlayer = truck.Player.transform.position - truck.Obj("Arrow").transform.position;
        // The y component is zeroed so height is ignored. A dot product above 0.99 with the unit
        // vector toward the player means the arrow's forward lies within about 8 degrees of it.
        Assert.True(Vector3.Dot(truck.Obj("Arrow").transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z).normalized) > 0.99f);
    }
}
