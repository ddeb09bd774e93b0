namespace Host.Scene
{
    /// <summary>
    /// The ConnectWagons page's objects.
    /// </summary>
    public static class ConnectWagonsScene
    {
        public static void Fill(GameScene scene)
        {
            SceneKit.HomeButton(scene, scene.ConnectWagons.gameObject);
        }
    }
}
