/*
 * Loads troop images by numeric id from downloaded asset bundles, caches them, and hands them to
 * callbacks, with reference counting and least-recently-used eviction. loadImage serves a cached
 * image at once. Otherwise it stores the callbacks per id and starts at most one coroutine per id
 * while that id is loading. On success the coroutine decodes the image, caches it, sets its
 * reference count and fires the stored callbacks. Callers must pair each load with releaseImage,
 * because clear only unloads entries whose count is zero or below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gui
{
    /// <summary>
    /// 부대 이미지 로드, 캐싱을 처리하는 매니저
    /// </summary>
    public class TroopsImageLoader : SingletonBase<TroopsImageLoader>
    {
        // 이미지 캐싱 최대개수 기본값
        public const int MAX_IMAGE_COUNT = 10;
        /// <summary>
        /// This limit is checked on each uncached load. Awake sets it to MAX_IMAGE_COUNT, and it
        /// can be changed at runtime.
        /// </summary>
        private int _maxImageCount;
        public int MaxImageCount { get { return _maxImageCount; } set { _maxImageCount = value; } }

        /// <summary>
        /// An id is in this dictionary, _lruList and _refCountDict together: the coroutine adds it
        /// to all three, and unload removes it from all three.
        /// </summary>
        private Dictionary<int, TroopsImageTextures> _imageDict = new Dictionary<int, TroopsImageTextures>();
        private Dictionary<int, int> _refCountDict = new Dictionary<int, int>();
        /// <summary>
        /// Holds the callbacks waiting on an in-flight load, combined into one multicast delegate
        /// per id. removeHashData drops them when the load ends.
        /// </summary>
        private Dictionary<int, Action<TroopsImageTextures>> _onCompleteHashTable = new Dictionary<int, Action<TroopsImageTextures>>();
        private Dictionary<int, Action<string>> _onErrorHashTable = new Dictionary<int, Action<string>>();
        /// <summary>
        /// Holds the ids whose coroutine is still running, so a second request for the same id only
        /// adds callbacks.
        /// </summary>
        private List<int> _loadQueue = new List<int>();
        private List<int> _lruList = new List<int>(); // 최근 사용 순으로 정렬한 이미지 리스트


        /// <summary>
        /// 부대 이미지 로딩해서 콜백해주는 함수
        /// </summary>
        /// <param name="troopsImageId"></param>
        /// <param name="onImageLoadComplete"></param>
        /// <param name="onError"></param>
		public void loadImage(int troopsImageId, Action<TroopsImageTextures> onImageLoadComplete, Action<string> onError = null)
        {
            var imageId = troopsImageId;
            // 메모리에 이미 로드되어 있을 경우
            TroopsImageTextures loadedImage;
            // A cache hit moves the id to the end of the LRU list, so clear(int) evicts it last,
            // and adds one reference for this caller.
            if (_imageDict.TryGetValue(imageId, out loadedImage))
            {
                // 이미지 사용 순서 이동
                _lruList.Remove(imageId);
                _lruList.Add(imageId);

                // 참조 카운트 +1
                _refCountDict[imageId]++;

                // onComplete 호출
                onImageLoadComplete(loadedImage);

                return;
            }
            else
            {
                // 메모리에 로드되지 않은 것은 로드 시작

                // 최대갯수 이상의 이미지가 로드되어 있을 경우 이미지 언로드
                if (MaxImageCount < _imageDict.Count)
                {
                    // Eviction runs before the new image is added, and only when the cache already
                    // exceeds the limit. With the limit at 10 and 12 images cached, the two oldest
                    // images with a count of zero or below are unloaded. Referenced images are
                    // skipped, so the cache can stay above the limit.
                    clear(_imageDict.Count - MaxImageCount);
                }

                // onComplete 델리게이트 추가
                if (onImageLoadComplete != null)
                {
                    Action<TroopsImageTextures> onCompleteDelegate;
                    // Callers arriving while a load is in progress are chained onto the same
                    // delegate, so one download answers all of them.
                    if (!_onCompleteHashTable.TryGetValue(imageId, out onCompleteDelegate))
                    {
                        _onCompleteHashTable[imageId] = onImageLoadComplete;
                    }
                    else
                    {
                        _onCompleteHashTable[imageId] += onImageLoadComplete;
                    }
                }

                // onError 델리게이트 추가
                if (onError != null)
                {
                    Action<string> onErrorDelegate;
                    if (!_onErrorHashTable.TryGetValue(imageId, out onErrorDelegate))
                    {
                        onErrorDelegate = new Action<string>(onError);
                        _onErrorHashTable[imageId] = onErrorDelegate;
                    }
                    else
                    {
                        onErrorDelegate += onError;
                        _onErrorHashTable[imageId] = onErrorDelegate;
                    }
                }

                // 중복 로드 방지
                if (_loadQueue.Any(i => i == imageId))
                {
                    return;
                }

                // 로드 큐에 넣기
                _loadQueue.Add(imageId);

                StartCoroutine(loadImageCoroutine(imageId));
            }
        }

        /// <summary>
        /// 로드 완료된 이미지 레퍼런스 카운트를 줄이는 함수, 이 함수를 호출해주지 않으면 메모리에서 언로드되지 않습니다.
        /// </summary>
        /// <param name="troopsImageId"></param>
		public void releaseImage(int troopsImageId)
        {
            int refCount;
            // This only decrements, and ids that are not cached are ignored. Nothing is unloaded
            // here. The count can fall below zero, which clear still treats as unloadable.
            if (_refCountDict.TryGetValue(troopsImageId, out refCount))
            {
                // 레퍼런스카운트 -1
                refCount--;
                _refCountDict[troopsImageId] = refCount;
            }
        }

        /// <summary>
        /// 메모리에 로드되어 있는 이미지 중 레퍼런스 카운트가 0인 이미지들만 언로드 처리합니다.
        /// </summary>
        public void clear(bool clearAll = false)
        {
            // The loop walks a copy because unload removes entries from _refCountDict. With
            // clearAll set, every image is unloaded whatever its count, as OnDestroy does.
            var unloadableList = new Dictionary<int, int>(_refCountDict);
            foreach (var pair in unloadableList)
            {
                if (clearAll || pair.Value <= 0)
                {
                    unload(pair.Key);
                }
            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 지정된 개수만큼 가장 오래전에 사용된 이미지부터 언로드 시킨다.
        /// </summary>
        /// <param name="count"></param>
        public void clear(int count)
        {
            int clearedCount = 0;
            // The loop walks a copy of the LRU list, oldest first, because unload edits _lruList
            // during the loop.
            var list = new List<int>(_lruList);
            foreach (var id in list)
            {
                // This indexer relies on every id in _lruList having a count, which holds because
                // both are added and removed together.
                var refCount = _refCountDict[id];
                if (refCount <= 0)
                {
                    unload(id);
                    clearedCount++;
                    // The check follows the increment, so a count of zero never matches and every
                    // unloadable image would be removed. loadImage only passes positive counts.
                    if (count == clearedCount)
                    {
                        break;
                    }
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            MaxImageCount = MAX_IMAGE_COUNT;
        }

        void OnDestroy()
        {
            clear(true);
        }

        IEnumerator loadImageCoroutine(int troopsImageId)
        {
            int imageId = troopsImageId;
            // The bundle location is looked up in AssetHash.Image under "Troops/" plus the id; for
            // example, id 42 gives "Troops/42".
            var contentsKey = "Troops/" + imageId;
            var lockInfo = AssetHash.Image[contentsKey];
            string bundleUrl = lockInfo.GetName(contentsKey);
            using (WWW www = new WWW(bundleUrl))
            {
                yield return www;

                // On a download error, the error callbacks get the message and the pending data is
                // dropped without caching. A later loadImage for this id therefore starts a fresh
                // download.
                if (www.error != null)
                {
                    Action<string> onErrorAction;

                    if (_onErrorHashTable.TryGetValue(troopsImageId, out onErrorAction))
                    {
                        onErrorAction("TroopsImage Load Errror: " + "id: " + imageId + ", error: " + www.error);
                    }

                    removeHashData(imageId);

                    yield break;
                }

                var textures = new TroopsImageTextures();

                var bundle = www.assetBundle;
                AssetBundleRequest bundleRequest;

                if (bundle != null)
                {
                    if (bundle.isStreamedSceneAssetBundle == false)
                    {
                        // The bundle is expected to hold a TextAsset named "data", whose text is
                        // Base64-encoded image bytes.
                        bundleRequest = bundle.LoadAssetAsync("data", typeof(TextAsset));
                        yield return bundleRequest;

                        if (bundleRequest.error != null)
                        {
                            Action<string> onErrorAction;
                            if (_onErrorHashTable.TryGetValue(troopsImageId, out onErrorAction))
                            {
                                onErrorAction("TroopsImage Load Asset Failed: " + "id: " + imageId + ", error: " + bundleRequest.error);
                            }

                            removeHashData(imageId);

                            yield break;
                        }

                        var textAsset = bundleRequest.asset as TextAsset;

                        {
                            Texture2D texture2D;
                            Sprite sprite;

                            var d = Convert.FromBase64String(textAsset.text);
                            // LoadImage resizes the texture to match the decoded image, so the
                            // starting 2x2 size does not carry over.
                            texture2D = new Texture2D(2, 2);
                            ImageConversion.LoadImage(texture2D, d);
                            textures.texture = texture2D;

                            // The sprite covers the whole texture, with its pivot at the
                            // bottom-left corner (Vector2.zero) and 100 pixels per unit.
                            sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero, 100f);
                            textures.sprite = sprite;
                        }

                        // The texture and sprite are new objects built from the decoded bytes, so
                        // the bundle can be unloaded right after decoding.
                        bundle.Unload(true);
                        www.Dispose();
                        bundle = null;
                        Destroy(textAsset);
                    }
                    else
                    {
                        // For a streamed scene bundle, or when no bundle came back, textures keeps
                        // no texture or sprite. It is still cached and passed to the callbacks
                        // below.
                        bundle.Unload(true);
                        www.assetBundle.Unload(true);
                        www.Dispose();
                        bundle = null;
                    }
                }
                else
                {
                    www.Dispose();
                    bundle = null;
                }

                // 딕셔너리에 캐시
                _imageDict[imageId] = textures;

                // lru 리스트에 추가
                _lruList.Add(imageId);

                // 레퍼런스 카운트 추가
                Action<TroopsImageTextures> pendingCallbacks;
                // The count equals the number of callbacks chained on this id, or 1 if none were
                // registered. For example, three loadImage calls with callbacks during one
                // download give a count of 3, matching three later releaseImage calls.
                _refCountDict[imageId] = _onCompleteHashTable.TryGetValue(imageId, out pendingCallbacks) && pendingCallbacks != null ? pendingCallbacks.GetInvocationList().Length : 1;

                // onComplete 호출
                Action<TroopsImageTextures> onCompleteAction;
                if (_onCompleteHashTable.TryGetValue(troopsImageId, out onCompleteAction))
                {
                    onCompleteAction(textures);
                }

                // This runs after the callbacks, so the id is still in _loadQueue while they
                // execute. A callback that asks for the same id takes the cached path, because
                // _imageDict is already set.
                removeHashData(imageId);
            }
        }

        /// <summary>
        /// 로드 완료(성공, 실패)시 더이상 사용되지 않는 데이터 지우기
        /// </summary>
        /// <param name="troopsImageId"></param>
		void removeHashData(int troopsImageId)
        {
            _onErrorHashTable.Remove(troopsImageId);
            _onCompleteHashTable.Remove(troopsImageId);
            _loadQueue.Remove(troopsImageId);
        }

        void unload(int troopsImageId)
        {
            // After textures.Unload, the id is dropped from every table, so a later request
            // downloads it again.
            var textures = _imageDict[troopsImageId];
            textures.Unload();
            removeHashData(troopsImageId);
            _lruList.Remove(troopsImageId);
            _imageDict.Remove(troopsImageId);
            _refCountDict.Remove(troopsImageId);
        }
    }
}
