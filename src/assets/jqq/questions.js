// Adult questionnaire (s4), English.
var questions = [
  { text: "During the time frame above, how often did you drink alcohol?",
    answers: ["Never", "Once a month or less", "A few times a month", "Once a week or more"] },
  { text: "During the time frame above, did you drive after drinking?",
    answers: ["No", "Yes, once", "Yes, more than once"] },
  { text: "During the time frame above, did drinking cause trouble with your family, friends or work?",
    answers: ["No", "Sometimes", "Often"] },
  { text: "During the time frame above, did you try to drink less?",
    answers: ["No", "Yes"] }
];
