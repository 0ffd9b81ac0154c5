/*
 * Gives this object's renderer its own copy of a material with a chosen render queue, applied once
 * at Start.
 */
using UnityEngine;

public class SetParticleRenderQueue : MonoBehaviour {
    [SerializeField]
    private Material orgMat;

    [SerializeField]
    private int renderQueue = 4000;

    // Use this for initialization
    void Start () {
        this.SetRenderQueue();
    }

    private void SetRenderQueue() {
        //マテリアルをインスタンス化
        var createMat = new Material(orgMat);
        createMat.name = orgMat.name + "(Instance)";
        //レンダーキューの変更
        createMat.renderQueue = renderQueue;

        //新しく作ったマテリアルを反映
        renderer.material = createMat;
    }
}
