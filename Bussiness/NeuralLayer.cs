/*
 * Implements one fully connected layer with sigmoid activation for a small neural network. Forward
 * keeps the inputs it was given and the outputs it computed, and Backward uses both to find the
 * gradients. Each Backward call must therefore follow the Forward call for the same sample.
 * Backward returns the error for the previous layer's outputs, so layers are chained by passing
 * each result back through the layers in reverse order.
 */
using System;

namespace Bussiness
{
    /// <summary>
    /// 神经网络层（全连接，Sigmoid 激活）
    /// </summary>
    public class NeuralLayer
    {
        /// <summary>
        /// One generator is shared by every layer, so all starting weights come from a single
        /// sequence. System.Random is not thread-safe.
        /// </summary>
        private static Random random = new Random();
        private double[,] weights;
        private double[] biases;
        private double[] inputs;

        /// <summary>
        /// 神经元数量
        /// </summary>
        public int NeuronCount { get; set; }

        /// <summary>
        /// 输入数量
        /// </summary>
        public int InputCount { get; set; }

        /// <summary>
        /// 最近一次前向计算的输出
        /// </summary>
        public double[] Outputs;

        /// <summary>
        /// 构造（先神经元数量，后输入数量）
        /// </summary>
        public NeuralLayer(int neuronCount, int inputCount)
        {
            NeuronCount = neuronCount;
            InputCount = inputCount;
            Init();
        }

        /// <summary>
        /// 按当前数量重新分配并随机初始化权重和偏置
        /// </summary>
        public void Init()
        {
            // Reallocating throws away learned weights. Forward and Backward index by NeuronCount
            // and InputCount, so Init must run after either count changes.
            weights = new double[NeuronCount, InputCount];
            biases = new double[NeuronCount];
            Outputs = new double[NeuronCount];
            for (int j = 0; j < NeuronCount; j++)
            {
                for (int i = 0; i < InputCount; i++)
                {
                    // Weights and biases start uniformly in [-0.5, 0.5), because NextDouble lies
                    // in [0, 1).
                    weights[j, i] = random.NextDouble() - 0.5;
                }
                biases[j] = random.NextDouble() - 0.5;
            }
        }

        /// <summary>
        /// 前向计算
        /// </summary>
        public double[] Forward(double[] inputs)
        {
            // Only the array reference is stored, not a copy, and Backward reads it for the weight
            // gradients.
            this.inputs = inputs;
            Outputs = new double[NeuronCount];
            for (int j = 0; j < NeuronCount; j++)
            {
                double sum = biases[j];
                for (int i = 0; i < InputCount; i++)
                {
                    sum += weights[j, i] * inputs[i];
                }
                // Sigmoid maps the sum into (0, 1); e.g. a sum of 0 gives 0.5.
                Outputs[j] = 1.0 / (1.0 + Math.Exp(-sum));
            }
            return Outputs;
        }

        /// <summary>
        /// 反向传播：errors 为本层输出的误差（输出减目标），按学习率调整权重和偏置，返回上一层输出的误差
        /// </summary>
        public double[] Backward(double[] errors, double learningRate)
        {
            double[] inputErrors = new double[InputCount];
            for (int j = 0; j < NeuronCount; j++)
            {
                // Error times the sigmoid derivative out*(1-out); e.g. error 0.2 at output 0.5
                // gives 0.2*0.5*0.5 = 0.05.
                double delta = errors[j] * Outputs[j] * (1 - Outputs[j]);
                for (int i = 0; i < InputCount; i++)
                {
                    // The error passed back uses the weight before the next line changes it;
                    // swapping the two lines would propagate the error through the already
                    // adjusted weight.
                    inputErrors[i] += weights[j, i] * delta;
                    // Gradient descent step: subtract learning rate times delta times the input
                    // that fed this weight.
                    weights[j, i] -= learningRate * delta * inputs[i];
                }
                biases[j] -= learningRate * delta;
            }
            return inputErrors;
        }
    }
}
