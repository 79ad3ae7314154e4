/*
 * Scriptable asset holding the game settings, reached through a static instance that is loaded
 * from Resources on first access and cached.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Config {
    [CreateAssetMenu( fileName = "newGameConfiguration", menuName = "Pelnevia Industries/Config/Game Configuration Selector", order = 72 )]
    public class GameConfig : ScriptableObject {

        static GameConfig s_instance = null;
        [SerializeField] GameConfigSettings m_config;

        public static GameConfig Instance { get {
                if( s_instance == null ) {
                    s_instance = Resources.Load<GameConfig>( ConfigPaths.GameConfigPath );
                }
                return s_instance;
            } }
        /// <summary>
        /// If no asset exists at the configured path, Instance stays null and this access throws.
        /// </summary>
        public static GameConfigSettings ActiveConfig { get { return Instance.m_config; } }

        void Awake() {
            // Awake runs whenever the asset is created or loaded, so that copy becomes the cached
            // instance.
            s_instance = this;
        }

    }
}
