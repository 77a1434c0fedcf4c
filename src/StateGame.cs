/// <summary>
/// Phases of play that GameManager.stateGame holds and changeState switches between.
/// </summary>
public enum StateGame {menu,game,gameover,pause,exitMenu}
