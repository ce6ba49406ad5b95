/*
 * Random rolls for percentages and weighted picks. Percent checks scale the value by a power of
 * ten that matches its printed decimal places, then compare a random integer against it. Weighted
 * picks draw a float up to the total weight and subtract each weight in dictionary order until the
 * remainder reaches zero. The missing variant draws against a total given by the caller and can
 * return default.
 */
using System.Collections.Generic;
using UnityEngine;


public static class ProbabilityCalclator
{
    /// <summary>
    /// パーセント値を元に判定を行う
    /// </summary>
    /// <param name="percent">判定するパーセント（1～100）</param>
    /// <returns>true:成功 false:失敗</returns>
    public static bool DetectFromPercent(int percent)
    {
        return DetectFromPercent((float)percent);
    }

    /// <summary>
    /// パーセント値を元に判定を行う
    /// 小数以下まで対応
    /// </summary>
    /// <param name="percent">判定するパーセント（0.1～100）</param>
    /// <returns>true:成功 false:失敗</returns>
    public static bool DetectFromPercent(float percent)
    {
        int digitCount = 0;
        // 小数以下の長さを調べる
        if (percent.ToString().IndexOf(".") > 0)
        {
            // Example: 12.5 prints with one decimal digit, so correction is 10, maxNum 1000 and
            // percentNum 125. The roll succeeds when Random.Range(0, 1000) is below 125.
            digitCount = percent.ToString().Split('.')[1].Length;
        }

        // 小数以下の長さを元に検査する数値を調整
        int correction = (int)Mathf.Pow(10, digitCount);
        int maxNum = 100 * correction;
        int percentNum = (int)(correction * percent);

        // Integer Range excludes maxNum, so 100 percent always succeeds and 0 percent never does.
        return UnityEngine.Random.Range(0, maxNum) < percentNum;
    }

    /// <summary>
    /// Dictionaryのデータを元に抽選を行い、keyを返す
    /// valueは数字が大きいほど抽選確率が上がる。パーセンテージにする必要はない。
    /// </summary>
    public static T DetermineFromDict<T>(Dictionary<T, int> targetDict)
    {
        Dictionary<T, float> floatDict = new Dictionary<T, float>();
        foreach (KeyValuePair<T, int> pair in targetDict)
        {
            // Int weights are converted to float so the float overload does the draw.
            floatDict.Add(pair.Key, pair.Value);
        }

        return DetermineFromDict(floatDict);
    }

    /// <summary>
    /// Dictionaryのデータを元に抽選を行い、keyを返す
    /// valueは数字が大きいほど抽選確率が上がる。パーセンテージにする必要はない。
    /// </summary>
    public static T DetermineFromDict<T>(Dictionary<T, float> targetDict)
    {
        // 抽選対象の数値の全合計を取る
        float total = 0;
        foreach (float v in targetDict.Values)
        {
            total += v;
        }

        // 抽選用乱数を決める
        float rnd = UnityEngine.Random.Range(0.0f, total);

        // 抽選用乱数を１つずつ減らしていき、0以下になったら、現在の値のキーを返す
        foreach (KeyValuePair<T, float> pair in targetDict)
        {
            // Example: with weights a:1 and b:3 the total is 4. A draw of 2.5 leaves 1.5 after a
            // and -1.5 after b, so b is picked.
            rnd = rnd - pair.Value;

            if (rnd <= 0.0f) return pair.Key;
        }

        // エラー回避用
        return (new List<T>(targetDict.Keys))[0];
    }

    /// <summary>
    /// Dictionaryのデータを元に抽選を行い、keyを返す
    /// valueは数字が大きいほど抽選確率が上がる。パーセンテージにする必要はない。
    /// 合計値を指定するパターン。該当なしが出る場合があるので注意。
    /// </summary>
    public static T DetermineFromDictIncludeMissing<T>(Dictionary<T, float> targetDict, float totalPer)
    {
        // 指定の合計値から合計を減算していく（該当なしとなる確率算出のため）
        float rests = totalPer;
        foreach (float v in targetDict.Values)
        {
            // rests is the weight left for no result; totalPer 100 with weights summing to 80
            // leaves 20.
            rests = rests - v;
        }

        // 抽選用乱数を決める
        float rnd = UnityEngine.Random.Range(0.0f, totalPer);

        // マイナス方向に残りから乱数を決める
        float rndRest = UnityEngine.Random.Range(0.0f, rests / 2);

        // 抽選用乱数から残りの乱数を引く
        rnd = rnd - rndRest;

        // 0以下になったら該当なしを返す
        if (rnd <= 0.0f) return default(T);

        // 抽選用乱数を１つずつ減らしていき、0以下になったら、現在の値のキーを返す
        foreach (KeyValuePair<T, float> pair in targetDict)
        {
            // A remainder still above zero after every weight also gives default. With weights
            // summing to 80, that happens whenever the shifted draw exceeds 80.
            rnd = rnd - pair.Value;

            if (rnd <= 0.0f) return pair.Key;
        }

        // エラー回避用
        return default(T);
    }
}
