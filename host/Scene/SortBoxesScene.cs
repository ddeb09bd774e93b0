namespace Host.Scene
{
    /// <summary>
    /// The SortBoxes page's objects.
    /// </summary>
    public static class SortBoxesScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.SortBoxes.gameObject);
        }
    }
}
