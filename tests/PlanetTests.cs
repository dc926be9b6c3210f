/*
 * Checks planet panels and actions during a match. It covers what a player sees at each
 * investigation level and the frame colours for own, free and defended planets. It also covers how
 * Coexist clicks add power, toggle mining or turn a neutron star's signal, how Breakdown wears a
 * planet down and mines it away, and how a planet fires at a ship in its reach.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using TMPro;
using Xunit;

public class PlanetTests : HostTest
{
    [Fact]
    public void PanelShowsPlanetInfoByInvestigationLevel()
    {
        Match();
        PlanetController planet = Land(p => p.defendArmy == 0);
        Run("click Panel2");
        // Panel2 shows only the second of the top panel's four children, and Panel1 then shows
        // only the first.
        Assert.Equal(new[] { 0f, 1f, 0f, 0f }, Enumerable.Range(0, 4).Select(i => Me.topPanel.transform.GetChild(i).GetComponent<CanvasGroup>().alpha));
        Run("click Panel1");
        Assert.Equal(new[] { 1f, 0f, 0f, 0f }, Enumerable.Range(0, 4).Select(i => Me.topPanel.transform.GetChild(i).GetComponent<CanvasGroup>().alpha));
        Assert.Same(planet, Me.targetPlanet);
        // A freshly touched planet is at investigation level 0, so its hp and metal show as
        // question marks.
        Assert.Equal("Hp:????/????", Me.planetHpText.text);
        Assert.Equal("Metal:?", Me.planetMetalCountText.text);

        // One Coexist click reveals hp, metal and attack/defence but leaves the domination list
        // empty; a second click lists Local at 100 percent and turns the button blue.
        Run("click planetCoexistButton");
        Assert.Equal("Hp:100/100", Me.planetHpText.text);
        Assert.Equal("Metal:" + planet.metalCount, Me.planetMetalCountText.text);
        Assert.Equal("ATK/DEF:0/0", Me.planetDefendRatioText.text);
        Assert.Equal("Domination:", Me.planetPowerPercentText.text);

        Run("click planetCoexistButton");
        Assert.Equal("Domination:Local(100%)", Me.planetPowerPercentText.text);
        Assert.Equal("Local", Me.powerRatioBar.Single().name);
        Assert.Equal(Color.blue, Me.planetCoexistButton.GetComponent<UnityEngine.UI.Image>().color);
    }

    [Fact]
    public void FrameColourTellsOwnFreeAndOther()
    {
        Match();
        Run("click Panel1");
        // Panel1 opens on the home planet, framed green; a free planet is framed blue and a
        // defended one red.
        Assert.Equal(Color.green, Me.planetFrameBackground.color);
        Land(p => p.defendArmy == 0);
        Run("click closestPlanetButton");
        Assert.Equal(Color.blue, Me.planetFrameBackground.color);
        Land(p => p.defendArmy > 0);
        Run("wait 1", "click closestPlanetButton");
        Assert.Equal(Color.red, Me.planetFrameBackground.color);

        PlanetController far = Planets.First(p => !Me.planetControllerList.Contains(p));
        // PlanetButton numbers are 1-based positions in the Planets array; the button of a planet
        // the player has not found does not make it the target.
        Run("click PlanetButton " + (Planets.ToList().IndexOf(far) + 1));
        Assert.NotSame(far, Me.targetPlanet);
    }

    [Fact]
    public void CoexistAddsPowerUntilThePlanetIsThePlayers()
    {
        Match();
        PlanetController planet = Land(p => p.defendArmy > 0);
        Run("click Panel1", "click planetCoexistButton", "click planetCoexistButton", "click planetCoexistButton");
        // Three clicks on a defended planet give the local player 100 power.
        Assert.Equal(100, planet.ownerPowerNumber[PhotonNetwork.LocalPlayer]);
        Run("wait 1");
        Assert.Same(PhotonNetwork.LocalPlayer, planet.ownerPlayer);
        // Shares are whole-number percentages of the total: the player holds twice Local's share,
        // shown as 66 and 33, and once the planet is owned the button reads Coexist.
        Assert.Contains(PhotonNetwork.LocalPlayer.NickName + "(66%)", Me.planetPowerPercentText.text);
        Assert.Contains("Local(33%)", Me.planetPowerPercentText.text);
        Assert.Equal("Coexist", Me.planetCoexistButton.GetComponentInChildren<TextMeshProUGUI>().text);

        // Entering the player's bar shows its owner text with the name and the player's power
        // colour, and leaving hides it; the Local bar names Local.
        Run("enter " + PhotonNetwork.LocalPlayer.NickName);
        TMP_Text owner = Host.Find(PhotonNetwork.LocalPlayer.NickName).GetComponent<PowerRatioBarShow>().ownerText;
        Assert.True(owner.enabled);
        Assert.Equal(PhotonNetwork.LocalPlayer.NickName, owner.text);
        Assert.Equal(Me.powerColor, owner.color);
        Run("exit " + PhotonNetwork.LocalPlayer.NickName);
        Assert.False(owner.enabled);
        Run("enter Local");
        Assert.Equal("Local", Host.Find("Local").GetComponent<PowerRatioBarShow>().ownerText.text);
    }

    [Fact]
    public void CoexistOnOwnPlanetTogglesMining()
    {
        Match();
        PlanetController home = Ship.closestPlanet;
        Run("click Panel1", "click planetCoexistButton");
        // On the home planet the first click turns mining off, so no metal arrives in 2 s, and the
        // second click turns it back on, labelled Cancel.
        Assert.False(home.planetAnimator.GetBool("CoexistMode"));
        Assert.Equal("Coexist", Me.planetCoexistButton.GetComponentInChildren<TextMeshProUGUI>().text);
        int metal = Me.metalCount;
        Run("wait 2");
        Assert.Equal(metal, Me.metalCount);
        Run("click planetCoexistButton");
        Assert.Equal("Cancel", Me.planetCoexistButton.GetComponentInChildren<TextMeshProUGUI>().text);
        Run("wait 2");
        Assert.True(Me.metalCount > metal);
    }

    [Fact]
    public void CoexistOnNeutronStarTurnsSignalTowardGate()
    {
        Match();
        PlanetController star = Planets.First(p => p is NeutronStarController);
        Ship.transform.position = star.transform.position;
        Run("wait 0.04", "click Panel1", "click planetCoexistButton", "click planetCoexistButton", "click planetCoexistButton");
        Assert.True(star.planetAnimator.GetBool("Is_SignalActive"));
        Vector3 a = star.attackDirectionObject.transform.right, b = (AI.selfCharacterController.transform.position - star.transform.position).normalized;
        // For unit vectors the dot product is the cosine of the angle between them, so this holds
        // when the signal points within 45 degrees of the AI gate; cos 45° is about 0.7071, and
        // 1e-4 absorbs rounding.
        Assert.True(a.x * b.x + a.y * b.y >= System.Math.Cos(System.Math.PI / 4) - 1e-4);
    }

    [Fact]
    public void BreakdownWearsDefenceThenMinesPlanetAway()
    {
        Match();
        // Emptying the home planet's metal keeps its mining from adding to the counts checked
        // below.
        Ship.closestPlanet.metalCount = 0;
        PlanetController planet = Land(p => p.defendArmy > 0);
        Me.metalCount = 15;
        // Four Breakdown clicks use up all 15 metal and put 300 of the player's army on the
        // planet.
        Run("click Panel1", "click Breakdown", "click Breakdown", "click Breakdown", "click Breakdown");
        Assert.Equal(0, Me.metalCount);
        Assert.Equal(300, planet.ownerLeftArmy[PhotonNetwork.LocalPlayer]);
        Run("wait 2");
        // After 2 s the fight has worn both sides down without bringing either to zero.
        Assert.InRange(planet.defendArmy, 1, 99);
        Assert.InRange(planet.ownerLeftArmy[PhotonNetwork.LocalPlayer], 1, 299);
        Run("wait 10");
        Assert.True(planet.planetAnimator.GetBool("BreakdownMode"));
        int hp = planet.hp, metal = Me.metalCount;
        Run("wait 1");
        // In breakdown mode each second strips 10 hp from the planet and pays the same 10 as
        // metal, and another click costs nothing.
        Assert.Equal(hp - 10, planet.hp);
        Assert.Equal(metal + 10, Me.metalCount);
        Run("click Breakdown");
        Assert.Equal(metal + 10, Me.metalCount);
        Run("wait 12");
        Assert.False(planet);
    }

    [Fact]
    public void PlanetFiresAtIntruderUntilItLeaves()
    {
        Match();
        PlanetController planet = Land();
        Run("wait 3");
        // Land picks a Local planet, which targets the ship, cuts its hp below 100 and prints it
        // as Hp:value/100; moving 10 up clears the target and ends defend mode.
        Assert.Same(Ship.gameObject, planet.defendTarget);
        Assert.True(Ship.hp < 100);
        Assert.True(Printed("hpText: Hp:" + Ship.hp + "/100"));
        Ship.transform.position += new Vector3(0, 10);
        Run("wait 1");
        Assert.Null(planet.defendTarget);
        Assert.False(planet.planetAnimator.GetBool("DefendMode"));
    }
}
