/*
 * Declares the game events a listener can receive, each as an empty virtual handler, so a subclass
 * overrides only the events it needs. Instances are attached to GameEventDispatcher. The events
 * cover token matches and moves, game and turn flow, energy, buildings, combos, and switching
 * between the map and gameplay.
 */
using UnityEngine;

public class IGameEventListener
{
    virtual public void TokensGroupDestroyed(int group, Vec2Int originIJ, int tokensInGroup) { }
    virtual public void TokenDestroyed(int group, Vec2Int ij) { }
    virtual public void TokensMoved(Vec2Int ij, Vec2Int direction) { }
    virtual public void TokenSpawnedAfterMatch(int group, Vec2Int ij) { }

    virtual public void GameOver() { }
    virtual public void NewAgeAchieved() { }
    virtual public void OutOfEnergy() { }

    virtual public void BuildingSelected(int id) { }
    virtual public void BuildingStateChanged(int id) { }
    virtual public void BuildingConstructed(int id) { }
    virtual public void BuildingResourceGlobalLimitReached(int id) { }
    virtual public void BuildingResourceCollected(int id) { }

    virtual public void ComboHappened(int count) { }
    virtual public void TokenDestroyerActivated(Vec2Int ij) { }
    virtual public void NewGameStarted() { }
    virtual public void NewTurnStarted() { }
    virtual public void AppResumed() { }

    virtual public void MapActivated() { }
    virtual public void GameplayActivated() { }
}
