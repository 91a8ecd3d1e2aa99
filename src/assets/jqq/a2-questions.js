// Adolescent questionnaire (a2), English.
var questions = [
  { text: "During the time frame above, how often did you drink alcohol or use drugs?",
    answers: ["Never", "Once a month or less", "A few times a month", "Once a week or more"] },
  { text: "During the time frame above, did you miss school because of drinking or drug use?",
    answers: ["No", "Once or twice", "More often"] },
  { text: "During the time frame above, did you ride with a driver who had been drinking?",
    answers: ["No", "Yes"] },
  { text: "During the time frame above, did you argue with your parents about drinking or drugs?",
    answers: ["No", "Sometimes", "Often"] }
];
