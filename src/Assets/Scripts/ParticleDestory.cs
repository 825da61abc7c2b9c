/*
 * Destroys its GameObject once the longest enabled particle system under its first child has
 * finished; a looping system turns the countdown off, so the object stays.
 */
using UnityEngine;

public class ParticleDestory : MonoBehaviour {
    private float lifetime;

    /// <summary>
    /// For each enabled system, adds startDelay to startLifetime (when the rate is 0) or to the
    /// larger of duration and startLifetime, and keeps the maximum. Example: delay 0.5, duration 2
    /// and lifetime 1 give 2.5. Disabled systems are skipped before the loop check.
    /// </summary>
    float ParticleSystemLength(Transform transform) {
        ParticleSystem[] particleSystems 
            = transform.GetComponentsInChildren<ParticleSystem>();
        // 返却する持続時間
        float maxDuration = 0f;
        // 持続時間の長いParticleSystemコンポーネントを探す
        foreach(ParticleSystem particleSystem in particleSystems) {
            // 無効なものは除外
            if(particleSystem.enableEmission == false) {
                continue;
            }
            // ループする場合は-1を返す
            if(particleSystem.loop == true) {
                return -1f;
            }
            // 再生時間
            float tempDuration = 0f;
            // 生成レートが0(Burst)の時はパーティクルの寿命を足す
            if( particleSystem.emissionRate <= 0) {
                tempDuration = particleSystem.startDelay + particleSystem.startLifetime;
            }
            // それ以外はDurationを足す
            else {
                tempDuration = particleSystem.startDelay 
                    + Mathf.Max( particleSystem.duration , particleSystem.startLifetime);
            }
            // 持続時間が最大なら覚えておく
            if(tempDuration > maxDuration) {
                maxDuration = tempDuration;
            }
        }
        return maxDuration;
    }

    // Use this for initialization
    void Start () {
        //親のオブジェクト自体の寿命を定義したい場合はここを変えると良いかも

        //                                              ↓子オブジェクトのインデックスを指定
        lifetime = ParticleSystemLength(gameObject.transform.GetChild(0));
        // GetChild(0) needs at least one child; when no system is enabled the lifetime is 0, and
        // the object is destroyed on the first Update.
        if (lifetime < 0) enabled = false;
    }
    
    // Update is called once per frame
    void Update () {
        lifetime -= Time.deltaTime;

        if (lifetime <= 0) Destroy(gameObject);
	}
}
